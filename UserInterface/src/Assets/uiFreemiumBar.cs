/*
 * Thirteen string fields hold "uiFreemiumBar." joined to their own names, sorted alphabetically.
 * The six icon_ entries fall between the background entry and the main_ entries.
 */
namespace UserInterface.Assets
{
    public class uiFreemiumBar
    {

        public static string background_currency = "uiFreemiumBar.background_currency";
        public static string icon_back = "uiFreemiumBar.icon_back";
        public static string icon_gacha = "uiFreemiumBar.icon_gacha";
        public static string icon_home = "uiFreemiumBar.icon_home";
        public static string icon_menu = "uiFreemiumBar.icon_menu";
        public static string icon_settings = "uiFreemiumBar.icon_settings";
        public static string icon_shop = "uiFreemiumBar.icon_shop";
        public static string main_topBar = "uiFreemiumBar.main_topBar";
        /// <summary>
        /// main_topBar_02 is a numbered second form beside the bare main_topBar, and portrait_01
        /// carries a number with no sibling. Both numbers are part of the literal and must stay as
        /// written.
        /// </summary>
        public static string main_topBar_02 = "uiFreemiumBar.main_topBar_02";
        public static string main_xpBar_empty = "uiFreemiumBar.main_xpBar_empty";
        public static string main_xpBar_full = "uiFreemiumBar.main_xpBar_full";
        public static string portrait_01 = "uiFreemiumBar.portrait_01";
        public static string topBar_separator = "uiFreemiumBar.topBar_separator";
    }
}
