namespace Game
{
	/// <summary>
	/// An item of the player's level item list (e.g. an in-game power-up), set by its template.
	/// </summary>
	public class Item
	{
		/// <summary>
		/// The item's category (e.g. "INGAME_POWERUP").
		/// </summary>
		public string Category;

		/// <summary>
		/// How many the player holds for the level.
		/// </summary>
		public int Quantity { get; set; }
	}
}
