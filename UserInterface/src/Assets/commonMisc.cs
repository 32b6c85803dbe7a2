/*
 * Lists the resource paths of miscellaneous shared UI art under common/misc as public static
 * strings. Some groups sit in subfolders: reward glows, gradient maps and tabs, and each field's
 * path shows where its asset lives.
 */
namespace UserInterface.Assets
{
    public class commonMisc
    {
        public static string bottom_frame = "common/misc/bottom_frame";

        public static string frame_background01 = "common/misc/frame_background01";

        /// <summary>
        /// The boss cinematic frames come as a top and bottom pair.
        /// </summary>
        public static string frame_bossCinematic_bottom = "common/misc/frame_bossCinematic_bottom";

        public static string frame_bossCinematic_top = "common/misc/frame_bossCinematic_top";

        public static string frame_energyTimer = "common/misc/frame_energyTimer";

        public static string frame_gacha_dropRates = "common/misc/frame_gacha_dropRates";
        
        public static string frame_reward = "common/misc/frame_reward";
        
        /// <summary>
        /// The four numbered reward glows sit one folder deeper, under common/misc/reward, unlike
        /// frame_reward itself.
        /// </summary>
        public static string frame_reward_glow01 = "common/misc/reward/frame_reward_glow01";

        public static string frame_reward_glow02 = "common/misc/reward/frame_reward_glow02";

        public static string frame_reward_glow03 = "common/misc/reward/frame_reward_glow03";

        public static string frame_reward_glow04 = "common/misc/reward/frame_reward_glow04";

        public static string frame_tooltip = "common/misc/frame_tooltip";

        /// <summary>
        /// The gradient maps live in common/misc/gradientMaps. There is one for each element named
        /// in commonIcons except neutral, plus none and alpha_50.
        /// </summary>
        public static string gradientMap_alpha_50 = "common/misc/gradientMaps/gradientMap_alpha_50";

        public static string gradientMap_dark = "common/misc/gradientMaps/gradientMap_dark";

        public static string gradientMap_fire = "common/misc/gradientMaps/gradientMap_fire";

        public static string gradientMap_light = "common/misc/gradientMaps/gradientMap_light";

        public static string gradientMap_nature = "common/misc/gradientMaps/gradientMap_nature";

        public static string gradientMap_none = "common/misc/gradientMaps/gradientMap_none";

        public static string gradientMap_water = "common/misc/gradientMaps/gradientMap_water";
        
        /// <summary>
        /// The gear score icon has a normal and a big path.
        /// </summary>
        public static string icon_gearScore = "common/misc/icon_gearScore";

        public static string icon_gearScore_big = "common/misc/icon_gearScore_big";

        public static string line_glow = "common/misc/line_glow";

        public static string line_glow_small = "common/misc/line_glow_small";

        /// <summary>
        /// Three loader parts share the loader_ prefix: background, logo and timer.
        /// </summary>
        public static string loader_bg = "common/misc/loader_bg";

        public static string loader_logo = "common/misc/loader_logo";

        public static string loader_timer = "common/misc/loader_timer";

        public static string locked_frame = "common/misc/locked_frame";

        public static string scrolling01 = "common/misc/scrolling01";

        public static string scrolling_bg = "common/misc/scrolling_bg";

        /// <summary>
        /// Tab art sits in common/misc/tab. Each normal style (tab02, plain, orange) has a selected
        /// counterpart, and there are two separators, one plain and one with glow.
        /// </summary>
        public static string tab02_normal = "common/misc/tab/tab02_normal";

        public static string tab02_selected = "common/misc/tab/tab02_selected";

        public static string tab_normal = "common/misc/tab/tab_normal";

        public static string tab_normal_orange = "common/misc/tab/tab_normal_orange";

        public static string tab_selected = "common/misc/tab/tab_selected";

        public static string tab_selected_orange = "common/misc/tab/tab_selected_orange";

        public static string tab_separator = "common/misc/tab/tab_separator";

        public static string tab_separator_glow = "common/misc/tab/tab_separator_glow";

        /// <summary>
        /// The XP bars come in a big blue and a big purple variant.
        /// </summary>
        public static string xpbar_big_blue = "common/misc/xpbar_big_blue";

        public static string xpbar_big_purple = "common/misc/xpbar_big_purple";
    }
}
