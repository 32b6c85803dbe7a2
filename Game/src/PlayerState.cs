namespace Game
{
	/// <summary>
	/// Life state of a match player, synced by PlayerComponent.State. A new player starts ALIVE.
	/// </summary>
	public enum PlayerState
	{
		ALIVE,
		DEAD
	}
}
