using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public partial class GameCoopChatComponent
    {
        /// <summary>
        /// Stores the current chat that is being listen to.
        /// </summary>
        enum Chat
        {
            /// <summary>
            /// LobbyChat is 0, which is also default(Chat), so a non-nullable field could not tell
            /// lobby apart from unset.
            /// </summary>
            LobbyChat,
            TeamChat
        }

        /// <summary>
        /// Nullable, so null means neither lobby nor team chat is active.
        /// </summary>
        Chat? ActiveChat;

        /// <summary>
        /// Changes the current chat.
        /// </summary>
        /// <param name="roomId">The id of the room where the chat will be performed.</param>
        /// <param name="chat">The enumerator value of the new chat.</param>
        private void StartChat(string roomId, Chat chat)
        {
        }

        /// <summary>
        /// Ends the current chat.
        /// </summary>
        private void StopChat()
        {
        }

        public override void OnUpdate()
        {
            // This adds nothing after the base update. Keep the base call first if more is added.
            base.OnUpdate();
        }

        /// <summary>
        /// Stops listening to the chat rooms on the server.
        /// </summary>
        public override void StartListeningTask() { }
    }
}
