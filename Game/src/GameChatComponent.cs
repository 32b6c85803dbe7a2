using System;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>
    /// Partial class used to keep the fields of the GameChatComponent
    /// </summary>
    public partial class GameChatComponent : GameClientChatComponent, ISynchronizable
    {
        /// <summary>
        /// LastPost and PostCount are public fields, so any code holding the component can read or
        /// reset them.
        /// </summary>
        public DateTime LastPost;
        public int PostCount;

        /// <summary>
        /// The fields below are private to this part of the class and can only be set from inside
        /// it.
        /// </summary>
        private GameplayComponent gameplayComponent;
        private string baseChatRoomNameServer;
        private bool broadcastAllowed;

        /// <summary>
        /// The server-side chat this component listens to; its Node is the server room's name
        /// (BaseChatRoomNameServer).
        /// </summary>
        private ServerChatListener listenToServerName = new ServerChatListener();

        /// <summary>
        /// Names the server-side chat node (the server ChatComponent's ChatRoomNameServer).
        /// </summary>
        private class ServerChatListener
        {
            public string Node { get; set; }
        }

        /// <summary>
        /// Called when a chat message is sent
        /// </summary>
        /// <remarks>
        /// Passes a string parameter which is the sent message
        /// </remarks>
        public event EventHandler<string> ChatMessageSentEvent;

        /// <summary>
        /// Called when a chat message post limit is reached
        /// </summary>
        /// <remarks>
        /// Passes a double parameter which is the temporary banned time in seconds
        /// </remarks>
        public event EventHandler<double> ChatMessagePostLimitReached;

        /// <summary>
        /// Accessor to the chat room; used to directly access the underlying OnlinePlatform chat room
        /// </summary>
        public ChatRoom ChatRoom { get { return Room; } }

        /// <summary>
        /// The server side node where this chat component listens to messages
        /// </summary>
        public string BaseChatRoomNameServer
        {
            set
            {
                // The value goes straight to the node of listenToServerName, which sets where this
                // component listens on the server.
                listenToServerName.Node = value;
            }
        }

        /// <summary>
        /// If the chat component is allowed to reply to a new player joined event
        /// </summary>
        public bool IsBroadcastAllowed
        {
            set
            {
                // Write-only. The stored flag decides whether this component may reply when a new
                // player joins.
                broadcastAllowed = value;
            }
        }
    }
}
