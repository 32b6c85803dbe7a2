namespace UserInterface.Bridges.Shop.VO
{
	/// <summary>
	/// How a shop item is shown (ShopBundleItemVO, ShopItemVO); None when not given.
	/// </summary>
	public enum ShopItemViewTypes
	{
		None,
		Package,
		Card,
		Gear,
		Outfit,
		Balls,
		TreasureBox,
	}
}
