using System;

namespace Ixtarex.Engine {
    /// <summary>
    /// Holder for the track and event names of an animation event.
    /// </summary>
    public class MorphemeEventArgs : EventArgs {
        string trackName;
        public string TrackName { 
            get { return this.trackName; }
            set { this.trackName = value; }
        }

        string eventName;
        public string EventName { 
            get { return this.eventName; }
            set { this.eventName = value; }
        }
    }
}
