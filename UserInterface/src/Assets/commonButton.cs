/*
 * Lists the resource paths of shared button sprites under common/buttons as public static strings
 * that other code reads by field name.
 */
namespace UserInterface.Assets
{
    public class commonButton
    {
        /// <summary>
        /// Each field name equals the last segment of its path. The btn_large family adds blue,
        /// grey, orange and red suffixes to one base name. The fields are static but not readonly,
        /// so an assignment anywhere changes the path that every later reader gets.
        /// </summary>
        public static string btn_large = "common/buttons/btn_large";

        public static string btn_large_blue = "common/buttons/btn_large_blue";

        public static string btn_large_grey = "common/buttons/btn_large_grey";

        public static string btn_large_orange = "common/buttons/btn_large_orange";
        
        public static string btn_large_red = "common/buttons/btn_large_red";

        public static string btn_left_arrow = "common/buttons/btn_left_arrow";

        public static string btn_notice = "common/buttons/btn_notice";

        public static string btn_right_arrow = "common/buttons/btn_right_arrow";

        public static string btn_small = "common/buttons/btn_small";

        public static string btn_square_orange = "common/buttons/btn_square_orange";

        public static string btn_square_small = "common/buttons/btn_square_small";

        public static string btn_square_small_red = "common/buttons/btn_square_small_red";

        /// <summary>
        /// The button_ entries use a second naming scheme in the same folder, so a lookup has to
        /// use the exact field name.
        /// </summary>
        public static string button_back = "common/buttons/button_back";

        public static string button_close = "common/buttons/button_close";

        public static string button_copyPaste = "common/buttons/button_copyPaste";

        public static string button_currency = "common/buttons/button_currency";

        public static string button_details = "common/buttons/button_details";

        public static string button_edit = "common/buttons/button_edit";

        public static string button_help = "common/buttons/button_help";

        public static string button_leave = "common/buttons/button_leave";

        public static string fx_menu_collect_button = "common/buttons/fx_menu_collect_button";
    }
}
