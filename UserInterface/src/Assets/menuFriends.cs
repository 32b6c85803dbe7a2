/*
 * Twelve string fields each hold "menuFriends." plus their own name. The friends_ entries come
 * before the patronage_ entries because all fields are sorted by name.
 */
namespace UserInterface.Assets
{
    public class menuFriends
    {

        public static string friends_addFriends_separator = "menuFriends.friends_addFriends_separator";
        public static string friends_frame = "menuFriends.friends_frame";
        public static string friends_icon_addFriends = "menuFriends.friends_icon_addFriends";
        public static string friends_icon_addGuild = "menuFriends.friends_icon_addGuild";
        public static string friends_icon_cancel = "menuFriends.friends_icon_cancel";
        public static string friends_icon_gift = "menuFriends.friends_icon_gift";
        public static string friends_icon_search = "menuFriends.friends_icon_search";
        public static string friends_icon_validate = "menuFriends.friends_icon_validate";
        /// <summary>
        /// Renaming a field does not rewrite its literal. A rename here must also change the text
        /// after the dot, so that value and name stay equal.
        /// </summary>
        public static string patronage_bg = "menuFriends.patronage_bg";
        public static string patronage_bg_rewards = "menuFriends.patronage_bg_rewards";
        public static string patronage_bg_separator = "menuFriends.patronage_bg_separator";
        public static string patronage_frame = "menuFriends.patronage_frame";
    }
}
