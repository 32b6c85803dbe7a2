namespace Game
{
	/// <summary>
	/// The kind of random loot (chest) a player is receiving. No kind is named by the game's code
	/// yet: the default value stands for "none".
	/// </summary>
	public enum RandomLootType
	{
	}
}
