using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop.VO;

namespace UserInterface.Bridges
{
	/// <summary>
	/// The view data and icon names of the game's items (currencies, gear, outfits) as the bridges
	/// show them.
	/// </summary>
	public static class ItemUtils
	{
		/// <summary>
		/// The view data of the outfit; null for no outfit.
		/// </summary>
		public static VariableObject GetOutfitVO(OutfitData outfit, InventoryBridge inventoryBridge)
		{
			if (outfit == null)
				return null;
			return new OutfitVO { Id = outfit.OutfitID };
		}

		/// <summary>
		/// The view data, marked as a part of the entry of that id ("ParentID").
		/// </summary>
		public static VariableObject AppendParent(VariableObject vo, string parentId)
		{
			if (vo != null)
				vo.FireVariableChangedEvent("ParentID", parentId);
			return vo;
		}

		/// <summary>
		/// The icon symbol of an item: the item icons' prefix, then its id.
		/// </summary>
		public static string GetItemIcon(string itemId)
		{
			return ShopItemViewConstants.ItemIconPrefix + itemId;
		}

		/// <summary>
		/// The icon of a gear type: its slot's picture ("gear_slot_" and the two-digit type).
		/// </summary>
		public static string GetGearIcon(string gearTypeID)
		{
			return "gear_slot_" + (gearTypeID ?? "").PadLeft(2, '0');
		}

		/// <summary>
		/// The icon of the outfit of that name: "icon_outfit_" and the number after its last '_'.
		/// </summary>
		public static string GetOutfitIcon(InventoryBridge inventoryBridge, string outfitName)
		{
			return "icon_outfit_" + outfitName.Substring(outfitName.LastIndexOf('_') + 1);
		}
	}
}
