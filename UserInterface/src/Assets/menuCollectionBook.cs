/*
 * Holds collection book screen name strings as public static fields whose values are identical to
 * the field names. They cover the filter background and button, the info, location, lore and
 * rating buttons, an empty slot, and the lore frame. Filter icons, separators, a stats background
 * and two tab states follow.
 */
namespace UserInterface.Assets
{
	public class menuCollectionBook
	{
		public static string collectionBook_bg_filter = "collectionBook_bg_filter";
		/// <summary>
		/// Five buttons share the collectionBook_btn_ prefix: filter, infos, location, lore and
		/// rating.
		/// </summary>
		public static string collectionBook_btn_filter = "collectionBook_btn_filter";
		public static string collectionBook_btn_infos = "collectionBook_btn_infos";
		public static string collectionBook_btn_location = "collectionBook_btn_location";
		public static string collectionBook_btn_lore = "collectionBook_btn_lore";
		public static string collectionBook_btn_rating = "collectionBook_btn_rating";
		public static string collectionBook_emptySlot = "collectionBook_emptySlot"; 
		public static string collectionBook_frame_lore = "collectionBook_frame_lore";
		public static string collectionBook_frame_lore_separator = "collectionBook_frame_lore_separator";
		public static string collectionBook_icon = "collectionBook_icon";
		/// <summary>
		/// Six filter icons: one for all, then dark, fire, light, nature and water.
		/// </summary>
		public static string collectionBook_icon_filter_all = "collectionBook_icon_filter_all";
		public static string collectionBook_icon_filter_dark = "collectionBook_icon_filter_dark";
		public static string collectionBook_icon_filter_fire = "collectionBook_icon_filter_fire";
		public static string collectionBook_icon_filter_light = "collectionBook_icon_filter_light";
		public static string collectionBook_icon_filter_nature = "collectionBook_icon_filter_nature";
		public static string collectionBook_icon_filter_water = "collectionBook_icon_filter_water";
		public static string collectionBook_leftFrame_separator = "collectionBook_leftFrame_separator";
		public static string collectionBook_stats_bg = "collectionBook_stats_bg";
		/// <summary>
		/// The tab comes in an off and an on state, kept as two separate names.
		/// </summary>
		public static string collectionBook_tab_off = "collectionBook_tab_off";
		public static string collectionBook_tab_on = "collectionBook_tab_on";
	}
}
