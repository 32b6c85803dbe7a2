/*
 * Lists the resource paths of shared icons under common/icons as public static strings. They cover
 * character classes, elements, stars, locks, rewards and navigation arrows.
 */
namespace UserInterface.Assets
{
    public class commonIcons
    {
        public static string emitter_star1 = "common/icons/emitter_star1";

        public static string icon_back = "common/icons/icon_back";

        /// <summary>
        /// There are seven class icons, and powerup sits among them under the same icon_class_
        /// prefix.
        /// </summary>
        public static string icon_class_assassin = "common/icons/icon_class_assassin";

        public static string icon_class_fighter = "common/icons/icon_class_fighter";

        public static string icon_class_mage = "common/icons/icon_class_mage";

        public static string icon_class_marksman = "common/icons/icon_class_marksman";

        public static string icon_class_powerup = "common/icons/icon_class_powerup";

        public static string icon_class_support = "common/icons/icon_class_support";

        public static string icon_class_tank = "common/icons/icon_class_tank";

        /// <summary>
        /// There are six element icons, including neutral. The other five element names appear
        /// again as gradient maps in commonMisc.
        /// </summary>
        public static string icon_element_dark = "common/icons/icon_element_dark";

        public static string icon_element_fire = "common/icons/icon_element_fire";

        public static string icon_element_light = "common/icons/icon_element_light";

        public static string icon_element_nature = "common/icons/icon_element_nature";

        public static string icon_element_neutral = "common/icons/icon_element_neutral";

        public static string icon_element_water = "common/icons/icon_element_water";

        /// <summary>
        /// The free-reward icon comes as a plain version and a timer version.
        /// </summary>
        public static string icon_free_reward = "common/icons/icon_free_reward";

        public static string icon_free_reward_timer = "common/icons/icon_free_reward_timer";

        public static string icon_google_achievement = "common/icons/icon_google_achievement";

        /// <summary>
        /// The lock icon comes in two sizes, large and small.
        /// </summary>
        public static string icon_lock_large = "common/icons/icon_lock_large";

        public static string icon_lock_small = "common/icons/icon_lock_small";

        public static string icon_refresh = "common/icons/icon_refresh";

        public static string icon_simple_arrow = "common/icons/icon_simple_arrow";

        public static string icon_simple_arrow_outline = "common/icons/icon_simple_arrow_outline";

        /// <summary>
        /// The star icons come in five variants: plain, awaken, empty, scalable and weak.
        /// </summary>
        public static string icon_star = "common/icons/icon_star";

        public static string icon_star_awaken = "common/icons/icon_star_awaken";

        public static string icon_star_empty = "common/icons/icon_star_empty";

        public static string icon_star_scalable = "common/icons/icon_star_scalable";

        public static string icon_star_weak = "common/icons/icon_star_weak";

        public static string icon_video = "common/icons/icon_video";
    }
}
