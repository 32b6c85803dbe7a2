using System;

namespace Ixtarex.Engine {
    /// <summary>
    /// Set-only holder for the track and event names of an animation event.
    /// </summary>
    public class MorphemeEventArgs : EventArgs {
        string trackName;
        public string TrackName { 
            set { this.trackName = value; }
        }

        string eventName;
        public string EventName { 
            set { this.eventName = value; }
        }
    }
}
