namespace UserInterface.Bridges.Shop.VO
{
	/// <summary>
	/// Names the shop's item views share.
	/// </summary>
	public static class ShopItemViewConstants
	{
		/// <summary>
		/// The prefix of an item's icon symbol: "Item_" then its row and column, e.g. "Item_3_1".
		/// </summary>
		public const string ItemIconPrefix = "Item_";
	}
}
