/*
 * Nine public static string fields, each set to "menuChat." followed by its own name, so the text
 * after the dot matches the field exactly.
 */
namespace UserInterface.Assets
{
    public class menuChat
    {

        public static string chat_background = "menuChat.chat_background";
        public static string chat_banner = "menuChat.chat_banner";
        public static string chat_bottom = "menuChat.chat_bottom";
        public static string chat_icon_notice = "menuChat.chat_icon_notice";
        public static string chat_icon_war = "menuChat.chat_icon_war";
        public static string chat_separator = "menuChat.chat_separator";
        /// <summary>
        /// Entries stay in alphabetical order, so the three private_chat names follow every chat_
        /// name.
        /// </summary>
        public static string private_chat_background = "menuChat.private_chat_background";
        public static string private_chat_player_frame = "menuChat.private_chat_player_frame";
        public static string private_chat_selected = "menuChat.private_chat_selected";
    }
}
