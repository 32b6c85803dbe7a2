/*
 * Holds the resource paths of shared notification backgrounds and an arrow icon, all under
 * common/backgrounds. They are public static strings that are not const or readonly, so any code
 * can reassign them while running.
 */
namespace UserInterface.Assets
{
    public class commonBackgrounds
    {
        public static string background_notification = "common/backgrounds/background_notification";

        public static string background_notification_attack = "common/backgrounds/background_notification_attack";

        public static string background_notification_attack_empty = "common/backgrounds/background_notification_attack_empty";

        public static string background_notification_attack_separated = "common/backgrounds/background_notification_attack_separated";

        /// <summary>
        /// The attack entries and this big one are variants of the plain notification background,
        /// each with its own path.
        /// </summary>
        public static string background_notification_big = "common/backgrounds/background_notification_big";

        public static string icon_notification_arrow = "common/backgrounds/icon_notification_arrow";
    }
}
