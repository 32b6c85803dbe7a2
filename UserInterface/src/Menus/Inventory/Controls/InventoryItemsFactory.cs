namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// Helpers of the inventory screens' items.
	/// </summary>
	public static class InventoryItemsFactory
	{
		/// <summary>
		/// A currency amount as the screens show it: a whole number with its thousands separators.
		/// </summary>
		public static string FormatCurrencyValue(int value)
		{
			return value.ToString("N0");
		}
	}
}
