namespace Game.Util
{
	/// <summary>
	/// Fixed keys of the game's configuration tables.
	/// </summary>
	public static class ConfigurationConstants
	{
		public static class InventoryLimit
		{
			public static class Key
			{
				/// <summary>
				/// The row of the inventory limits table that holds the bag's base size.
				/// </summary>
				public const string BagBase = "BagBase";
			}
		}
	}
}
