/*
 * Holds gear sell screen name strings as public static fields whose values equal the field names.
 */
namespace UserInterface.Assets
{
	public class menuGearSell
	{
		public static string gearSell_bg_items = "gearSell_bg_items";
		public static string gearSell_bg_items_description = "gearSell_bg_items_description";
		
		public static string gearSell_bg_sellItems = "gearSell_bg_sellItems";
		
		public static string gearSell_filter_selected = "gearSell_filter_selected";
		public static string gearSell_filter_separator = "gearSell_filter_separator";
		
		/// <summary>
		/// Six slot icons numbered 01 to 06, with the zero padding part of each name string.
		/// </summary>
		public static string gearSell_icon_slot_01 = "gearSell_icon_slot_01";
		public static string gearSell_icon_slot_02 = "gearSell_icon_slot_02";
		public static string gearSell_icon_slot_03 = "gearSell_icon_slot_03";
		public static string gearSell_icon_slot_04 = "gearSell_icon_slot_04";
		public static string gearSell_icon_slot_05 = "gearSell_icon_slot_05";
		public static string gearSell_icon_slot_06 = "gearSell_icon_slot_06";
		
		/// <summary>
		/// Only one selected-item name exists, and it ends in _01.
		/// </summary>
		public static string gearSell_item_selected_01 = "gearSell_item_selected_01";
	}
}
