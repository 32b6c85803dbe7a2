using UserInterface.Controls.GearItem;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A gear tile of the champion inventory's gear lists.
	/// </summary>
	public class ChampionInventoryGearItem : GearItem
	{
		/// <summary>
		/// The tile shows its gear's data again.
		/// </summary>
		public void InvalidateUpdate()
		{
			RefreshData();
		}
	}
}
