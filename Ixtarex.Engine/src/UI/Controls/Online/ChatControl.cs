/*
 * A ContainerControl for chat. It holds a send button, a text input and a scrollable list view for
 * messages, keeps a list of ChatMessageData and a ChatChannelInfo per channel name, and has
 * settings for a message timer, a cap on messages per interval and a character limit. Its handler
 * methods take the shapes of stage add and remove events, joining a ChatRoom, receiving a
 * ChatMessage, button taps, list item data and timer ticks. Channels are registered by name with a
 * ChatComponent.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine.UI.Controls.List;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Controls.Online
{
    public class ChatControl : ContainerControl
    {
        /// <summary>
        /// These are public fields, so the send button, input and list can be swapped from outside
        /// after construction.
        /// </summary>
        public Button SendButton;
        public Textfield MessageInput;

        public ScrollableListView MessageList;

        private int messageTimerInterval;

        private int maxMessagesPerInterval;

        private int maxChars;

        public delegate void NewMessageReceivedDelegate(object sender, ChatControlEventArgs e);

        /// <summary>
        /// This is a public delegate field rather than an event, so any code holding the control
        /// can invoke it or replace every subscriber with a plain assignment.
        /// </summary>
        public ChatControl.NewMessageReceivedDelegate NewMessageReceived;

        protected string currentChannel;

        private Timer messageTimer;

        /// <summary>
        /// Anyone can read it, but only code inside this class can set it.
        /// </summary>
        public int MaxNumMessages { get; private set; }

        protected List<ChatMessageData> MessageData;

        /// <summary>
        /// Keyed by channel name, the same string that RegisterChannel and UnregisterChannel take.
        /// </summary>
        protected Dictionary<string, ChatChannelInfo> ChannelsInfo;

        /// <summary>
        /// These four setters are write-only and only store the value. Setting CurrentChannel does
        /// not itself call SetCurrentChannel.
        /// </summary>
        public int MessageTimerInterval {[MethodImpl(MethodImplOptions.NoInlining)] set { messageTimerInterval = value; }}

        public int MaxMessagesPerInterval {[MethodImpl(MethodImplOptions.NoInlining)] set { maxMessagesPerInterval = value; }}

        public string CurrentChannel {[MethodImpl(MethodImplOptions.NoInlining)] set { currentChannel = value; }}

        public int MaxChars {[MethodImpl(MethodImplOptions.NoInlining)] set { maxChars = value; }}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChatControl()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChatControl(Button sendButton, Textfield messageInput, ScrollableListView globalMessageList)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Init()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddedToStageHandler(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RemovedFromStageHandler(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChatRoomJoinedHandler(ChatComponent sender, ChatRoom chatRoom, ChatOperationResult result)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChatMessageReceivedHandler(ChatComponent sender, ChatMessage message, bool usernameChanged)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ButtonTapHandler(object sender, TouchEventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void MessageListItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoadMessages(string channelName)
        {
        }

        protected void ListenNewMessages(string channelName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetCurrentChannel()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LeaveChannel(string channelName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RefreshCurrentChannel()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void MessageTimerTickHandler(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RefreshListAt(int dataIndex, bool autoScrollToTop)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterChannel(string channelName, ChatComponent component)
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterChannel(string channelName)
        {
        }
    }
}
