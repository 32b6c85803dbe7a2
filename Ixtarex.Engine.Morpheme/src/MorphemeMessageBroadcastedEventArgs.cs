using System;

namespace Ixtarex.Engine {
    /// <summary>
    /// Holder for the ID of a broadcast message.
    /// </summary>
    public class MorphemeMessageBroadcastedEventArgs : EventArgs {
        int messageID;
        public int MessageID {
            get { return this.messageID; }
            set { this.messageID = value; }
        }
    }
}
