/*
 * Carries the arguments for opening chat: a ChatTab to show and a fed ID string. Both can be
 * passed to the constructor, where the fed ID is optional, or assigned through write-only
 * properties.
 */
using Game;

namespace UserInterface.Menus.Chat
{
    using UserInterface.Bridges.Chat;

    public class ChatParams
    {
        private ChatTab tabToOpen;

        private string fedIDToStartChat;

        /// <summary>
        /// Write-only: there is no getter, so callers can assign a tab but cannot read it back
        /// through this property.
        /// </summary>
        public ChatTab tab
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public string fedID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        /// <summary>
        /// The second argument has a default, so callers may pass only the tab.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChatParams(ChatTab tabToOpen, string fedIDToStartChat = "")
        {

        }
    }
}
