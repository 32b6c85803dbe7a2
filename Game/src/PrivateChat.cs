/*
 * Holds the state of one private chat room: the room name, _fedId, activity and availability
 * flags, the owning chat component and the received messages. Outside code writes most of this
 * state through set-only properties. PrivateChatMessageReceivedHandler appends each incoming
 * message and stamps LastActivity. The two events keep their subscribers in delegate fields
 * through custom accessors.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public class PrivateChat
    {
        /// <summary>
        /// Static and public, so one value serves every PrivateChat instance.
        /// </summary>
        static public int WAIT_TIME_NEW_MESSAGE;
        static public int WAIT_TIME_RESEND_INVITE;
        private ChatMessageReceivedHandler chatMessageReceivedHandler;
        private ChatEventHandler chatEventHandler;
        private string _roomName;
        private string _fedId;
        private bool isActiveChat;
        private bool hasNewMessage;
        private bool isOnline;
        private bool isAvailable;
        private bool sentFirstInvitationAfterLoading;
        private GameChatComponent chatComp;
        private DateTime lastConnected;
        private List<ChatMessage> chatMessages;
        public DateTime LastActivity;

        /// <summary>
        /// receive new message from GS
        /// </summary>
        public void PrivateChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
        {
            // ChatMessages must be set first; if the list is null, this throws
            // NullReferenceException.
            this.chatMessages.Add(message);
            // Stored in UTC, so comparisons against it should also use DateTime.UtcNow.
            this.LastActivity = DateTime.UtcNow;
        }

        public enum ChatEvent
        {
            NewChat,
            NewMessages,
            AvailabilityChanged,
            None
        }

        public delegate void ChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged);
        public delegate void ChatEventHandler(ChatEvent chatEvent, string roomName);

        public event ChatMessageReceivedHandler ChatMessageReceived
        {
            add
            {
                // Keeps all subscribers in one multicast delegate field; removing the last
                // subscriber leaves the field null.
                this.chatMessageReceivedHandler = ((this.chatMessageReceivedHandler == null) ? new ChatMessageReceivedHandler(value) : (ChatMessageReceivedHandler)MulticastDelegate.Combine(this.chatMessageReceivedHandler, value));
            }
            remove
            {
                this.chatMessageReceivedHandler = ((this.chatMessageReceivedHandler == null) ? null : (ChatMessageReceivedHandler)MulticastDelegate.Remove(this.chatMessageReceivedHandler, value));
            }
        }

        public event ChatEventHandler ChatEventAlert
        {
            add
            {
                // Uses the same pattern as ChatMessageReceived, keeping all subscribers in
                // chatEventHandler.
                this.chatEventHandler = ((this.chatEventHandler == null) ? new ChatEventHandler(value) : (ChatEventHandler)MulticastDelegate.Combine(this.chatEventHandler, value));
            }
            remove
            {
                this.chatEventHandler = ((this.chatEventHandler == null) ? null : (ChatEventHandler)MulticastDelegate.Remove(this.chatEventHandler, value));
            }
        }

        /// <summary>
        /// Set-only: outside code can write these values, but only the class can read them.
        /// </summary>
        public string RoomName { set { this._roomName = value; } }
        public string FedId { set { this._fedId = value; } }
        public bool IsActiveChat { set { this.isActiveChat = value; } }
        public bool HasNewMessage { set { this.hasNewMessage = value; } }
        public bool IsOnline { set { this.isOnline = value; } }
        public bool IsAvailable { set { this.isAvailable = value; } }
        public bool SentFirstInvitationAfterLoading { set { this.sentFirstInvitationAfterLoading = value; } }
        public GameChatComponent ChatComp { set { this.chatComp = value; } }
        public DateTime LastConnected { set { this.lastConnected = value; } }
        /// <summary>
        /// Replaces the list that PrivateChatMessageReceivedHandler appends to.
        /// </summary>
        public List<ChatMessage> ChatMessages { set { this.chatMessages = value; } }
    }
}
