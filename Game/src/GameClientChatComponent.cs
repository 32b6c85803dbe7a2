using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Overriden version of the ClientChatComponent
    /// </summary>
    public partial class GameClientChatComponent : ClientChatComponent
    {
        /// <summary>
        /// Handler shape for warning banners. The sender is the chat component that raises the
        /// warning and the message is the banner text.
        /// </summary>
        public delegate void ChatWarningHandler(ClientChatComponent sender, string message);
        public event ChatWarningHandler ChatWarningReceived;

        /// <summary>
        /// Called when the component is started
        /// </summary>
        public override void OnStart()
        {
            // A chat whose room is named joins it at start; the others are started by their owner (a clan chat on its clan's load).
            started = ChatRoomName != null;
            if (started)
                base.OnStart();
        }

        /// <summary>
        /// Called when the component is disabled/closed
        /// </summary>
        public override void OnStop()
        {
            started = false;
            base.OnStop();
        }

        /// <summary>
        /// Called by component templates. Used to "destroy" chat.
        /// </summary>
        public override void OnDeactivate()
        {
        }

        /// <summary>
        /// Displays a warning message banner
        /// </summary>
        /// <param name="message">The message to be displayed</param>
        public void SendWarning(string message)
        {
            // The null-conditional invoke turns a warning with no subscribers into a no-op instead
            // of a NullReferenceException.
            ChatWarningReceived?.Invoke(this, message);
        }
    }
}
