/*
 * Twelve string fields form six pairs that share a stem and end in _off and _on. Each is valued
 * "uiThrobber." plus its own name, and alphabetical order puts every pair's off entry first.
 */
namespace UserInterface.Assets
{
    public class uiThrobber
    {

        /// <summary>
        /// The all pair sits beside five named pairs. A new name needs both an _off and an _on
        /// field to keep every stem paired.
        /// </summary>
        public static string loader_all_off = "uiThrobber.loader_all_off";
        public static string loader_all_on = "uiThrobber.loader_all_on";
        public static string loader_dark_off = "uiThrobber.loader_dark_off";
        public static string loader_dark_on = "uiThrobber.loader_dark_on";
        public static string loader_fire_off = "uiThrobber.loader_fire_off";
        public static string loader_fire_on = "uiThrobber.loader_fire_on";
        public static string loader_light_off = "uiThrobber.loader_light_off";
        public static string loader_light_on = "uiThrobber.loader_light_on";
        public static string loader_nature_off = "uiThrobber.loader_nature_off";
        public static string loader_nature_on = "uiThrobber.loader_nature_on";
        public static string loader_water_off = "uiThrobber.loader_water_off";
        public static string loader_water_on = "uiThrobber.loader_water_on";
    }
}
