/*
 * Chat data types. ChatMessageData wraps a ChatMessage with IsNew and IsMine flags, and
 * ChatControlEventArgs carries one such value together with its channel name. ChatChannelInfo
 * keeps a channel's component, its queues of all messages and of new messages, the highest data
 * index seen and a ready flag.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.Online;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using System.Collections.Generic;


namespace Ixtarex.Engine.UI.Controls.Online
{
    public struct ChatMessageData
    {
        public ChatMessage Message { get; private set; }
        public bool IsMine { get; private set; }
        public bool IsNew { get; private set; }
		

        public ChatMessageData(ChatMessage message, bool isNew, bool isMine)
        {
            this.Message = message;
            this.IsNew = this.IsMine = false;
            this.IsNew = isNew;
            this.IsMine = isMine;
        }

        /// <summary>
        /// ChatMessageData is a struct, so this changes only the copy it is called on; a value read
        /// out of a queue or an event argument leaves IsNew unchanged in the stored original.
        /// </summary>
        public void ToOld()
        {
            this.IsNew = false;
        }
    }

	public class ChatControlEventArgs : EventArgs
	{
		public String Channel { get; private set; }
		public ChatMessageData Message { get; private set; }
		
		public ChatControlEventArgs(String channel, ChatMessageData message)
		{
			this.Channel = channel;
			Message = message;
		}
	}

    public class ChatChannelInfo
    {
        // ---------------------------------- PUBLIC MEMBERS ----------------------------

        public ChatComponent Component { get; private set; }
        public Queue<ChatMessageData> AllMessages { get; private set; }
        public Queue<ChatMessageData> NewMessages { get; private set; }
        public int LastDataIndex { get; private set; }
        public bool IsReady { get; private set; }

        public ChatChannelInfo(ChatComponent component)
        {
            this.Component = component;
            this.AllMessages = new Queue<ChatMessageData>();
            this.NewMessages = new Queue<ChatMessageData>();
            this.LastDataIndex = 0;
            this.IsReady = false;
        }

        public void UpdateLastDataIndex(int newIndex)
        {
            // The index only moves forward: starting at 12, an update to 9 keeps 12, and an update
            // to 15 gives 15.
            this.LastDataIndex = System.Math.Max(this.LastDataIndex, newIndex);
        }

        public void Ready()
        {
            // Nothing in this class sets IsReady back to false.
            this.IsReady = true;
        }
    }
}
