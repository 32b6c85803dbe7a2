namespace Game
{
	/// <summary>
	/// Items the game's code names by id.
	/// </summary>
	public static class ItemData
	{
		/// <summary>
		/// The fixed ids; each id is the constant's name.
		/// </summary>
		public static class StaticID
		{
			public const string GOLD = "GOLD";

			public const string PLAY_ENERGY_REFILL = "PLAY_ENERGY_REFILL";
		}
	}
}
