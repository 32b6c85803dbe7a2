/*
 * Holds hero inventory name strings as public static fields whose values equal the field names.
 * The groups are awakening, gear screen frames and pop-ups, element glows, button and tab icons,
 * info panels, rating bars and icons, skill frames, tab frames and the XP bar. Many icons have an
 * _off twin. Since each field is read at run time and can be reassigned, a change to one is seen
 * everywhere it is read afterwards.
 */
namespace UserInterface.Assets
{
	public class menuHeroInventory
	{
		/// <summary>
		/// The awaken group covers the material frame, an arrow, a background with separator, and
		/// separators for the normal and no-awaken cases.
		/// </summary>
		public static string awakeningMaterialFrame = "awakeningMaterialFrame";
		public static string awaken_arrow = "awaken_arrow";
		public static string awaken_bg = "awaken_bg";
		public static string awaken_bg_separator = "awaken_bg_separator";
		public static string awaken_separator = "awaken_separator";
		public static string awaken_separator_noAwaken = "awaken_separator_noAwaken";
		public static string bg_gradient = "bg_gradient";
		public static string cooldownIcon = "cooldownIcon";
		public static string frame01 = "frame01";
		public static string fx_menu_gear_better = "fx_menu_gear_better";
		public static string gear_bg = "gear_bg";
		public static string gear_bg_character = "gear_bg_character";
		/// <summary>
		/// Gear background frames are numbered 01, 02 and 03; only 02 has a separator partner.
		/// </summary>
		public static string gear_bg_frame01 = "gear_bg_frame01";
		public static string gear_bg_frame02 = "gear_bg_frame02";
		public static string gear_bg_frame02_separator = "gear_bg_frame02_separator";
		public static string gear_bg_frame03 = "gear_bg_frame03";
		public static string gear_bg_set = "gear_bg_set";
		public static string gear_bg_set_border = "gear_bg_set_border";
		public static string gear_frame_bg = "gear_frame_bg";
		public static string gear_icon_back = "gear_icon_back";
		public static string gear_icon_quantity = "gear_icon_quantity";
		public static string gear_itemSlot = "gear_itemSlot";
		public static string gear_itemSlot_selection = "gear_itemSlot_selection";
		public static string gear_itemSlot_selection_glow = "gear_itemSlot_selection_glow";
		public static string gear_middleFrame = "gear_middleFrame";
		public static string gear_popup = "gear_popup";
		public static string gear_popup_icon_close = "gear_popup_icon_close";
		/// <summary>
		/// The pop-up has two numbered separators, 01 and 02.
		/// </summary>
		public static string gear_popup_separator_01 = "gear_popup_separator_01";
		public static string gear_popup_separator_02 = "gear_popup_separator_02";
		public static string gear_separator = "gear_separator";
		/// <summary>
		/// gear_snk_logo and logo_snk are two distinct names with different values.
		/// </summary>
		public static string gear_snk_logo = "gear_snk_logo";
		/// <summary>
		/// Five element glows: dark, fire, light, nature and water.
		/// </summary>
		public static string glow_element_dark = "glow_element_dark";
		public static string glow_element_fire = "glow_element_fire";
		public static string glow_element_light = "glow_element_light";
		public static string glow_element_nature = "glow_element_nature";
		public static string glow_element_water = "glow_element_water";
		public static string grid_separator = "grid_separator";
		public static string icon_arenaChampion = "icon_arenaChampion";
		public static string icon_awaken = "icon_awaken";
		/// <summary>
		/// Icons such as awaken, gear, gearUpgrade, info, orb, outfit, powerup, rating and skill
		/// come with an _off twin. Others, such as lock or settings, have a single name.
		/// </summary>
		public static string icon_awaken_off = "icon_awaken_off";
		public static string icon_btn_evolve = "icon_btn_evolve";
		public static string icon_btn_powerup = "icon_btn_powerup";
		public static string icon_btn_remove = "icon_btn_remove";
		public static string icon_btn_sell = "icon_btn_sell";
		public static string icon_btn_skillup = "icon_btn_skillup";
		/// <summary>
		/// The star buttons have DOWN and UP variants, with the capitals part of the strings.
		/// </summary>
		public static string icon_btn_starsDOWN = "icon_btn_starsDOWN";
		public static string icon_btn_starsUP = "icon_btn_starsUP";
		public static string icon_gear = "icon_gear";
		public static string icon_gearUpgrade = "icon_gearUpgrade";
		public static string icon_gearUpgrade_off = "icon_gearUpgrade_off";
		public static string icon_gear_off = "icon_gear_off";
		public static string icon_guildDefense = "icon_guildDefense";
		public static string icon_info = "icon_info";
		public static string icon_info_off = "icon_info_off";
		public static string icon_lock = "icon_lock";
		public static string icon_moba = "icon_moba";
		public static string icon_orb = "icon_orb";
		public static string icon_orb_off = "icon_orb_off";
		public static string icon_outfit = "icon_outfit";
		public static string icon_outfit_off = "icon_outfit_off";
		public static string icon_powerup = "icon_powerup";
		public static string icon_powerup_off = "icon_powerup_off";
		public static string icon_rating = "icon_rating";
		public static string icon_rating_off = "icon_rating_off";
		public static string icon_repChampion = "icon_repChampion";
		public static string icon_settings = "icon_settings";
		public static string icon_sharedChampion = "icon_sharedChampion";
		public static string icon_skill = "icon_skill";
		public static string icon_skill_off = "icon_skill_off";
		public static string icon_socialHub_champion = "icon_socialHub_champion";
		/// <summary>
		/// The sorting icons, default and grid, each have off and on states.
		/// </summary>
		public static string icon_sorting_default_off = "icon_sorting_default_off";
		public static string icon_sorting_default_on = "icon_sorting_default_on";
		public static string icon_sorting_grid_off = "icon_sorting_grid_off";
		public static string icon_sorting_grid_on = "icon_sorting_grid_on";
		public static string infos_bg = "infos_bg";
		public static string infos_bg02 = "infos_bg02";
		public static string infos_moba_tab_off = "infos_moba_tab_off";
		public static string infos_moba_tab_on = "infos_moba_tab_on";
		public static string infos_separator = "infos_separator";
		public static string infos_separator02 = "infos_separator02";
		/// <summary>
		/// Stars come in filled, empty and grey variants.
		/// </summary>
		public static string infos_stars = "infos_stars";
		public static string infos_stars_empty = "infos_stars_empty";
		public static string infos_stars_grey = "infos_stars_grey";
		public static string infos_stats_bg = "infos_stats_bg";
		public static string logo_snk = "logo_snk";
		/// <summary>
		/// Rating bars: empty, green, red and yellow.
		/// </summary>
		public static string rating_bar_empty = "rating_bar_empty";
		public static string rating_bar_green = "rating_bar_green";
		public static string rating_bar_red = "rating_bar_red";
		public static string rating_bar_yellow = "rating_bar_yellow";
		public static string rating_frame_selected = "rating_frame_selected";
		public static string rating_frame_unselected = "rating_frame_unselected";
		/// <summary>
		/// Three rating icons: amazing, bad and useful, alongside selected and unselected frames.
		/// </summary>
		public static string rating_icon_amazing = "rating_icon_amazing";
		public static string rating_icon_bad = "rating_icon_bad";
		public static string rating_icon_useful = "rating_icon_useful";
		public static string separator01 = "separator01";
		public static string skill_background = "skill_background";
		public static string skill_descriptionBg = "skill_descriptionBg";
		public static string skill_frame_level = "skill_frame_level";
		public static string skill_selection = "skill_selection";
		/// <summary>
		/// The tab frame has a selection name and a selection glow name.
		/// </summary>
		public static string tab_frame = "tab_frame";
		public static string tab_frame_selection = "tab_frame_selection";
		public static string tab_frame_selection_glow = "tab_frame_selection_glow";
		/// <summary>
		/// XP bar names: a background, two fills, the second fill's body and glow, and a stroke
		/// name spelled as xpBar_stoke.
		/// </summary>
		public static string xpBarBackground = "xpBarBackground";
		public static string xpBarFill = "xpBarFill";
		public static string xpBarFill02 = "xpBarFill02";
		public static string xpBarFill02_body = "xpBarFill02_body";
		public static string xpBarFill02_glow = "xpBarFill02_glow";
		public static string xpBar_stoke = "xpBar_stoke";
	}
}
