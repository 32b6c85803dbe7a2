using System;

namespace Ixtarex.Engine {
    /// <summary>
    /// Set-only holder for the ID of a broadcast message.
    /// </summary>
    public class MorphemeMessageBroadcastedEventArgs : EventArgs {
        int messageID;
        public int MessageID {
            set { this.messageID = value; }
        }
    }
}
