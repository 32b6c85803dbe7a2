using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Carries the game object involved in a trigger zone event. It is set only in the constructor.
    /// </summary>
    public class TriggerZoneEventArgs : EventArgs
    {
        public TriggerZoneEventArgs(GameObject gameObject)
        {
            GameObject = gameObject;
        }
        
        public GameObject GameObject { get; private set; }

        /// <summary>
        /// Set by a handler so that, with TriggerOncePerTarget, the target is not recorded and the
        /// event can fire for it again.
        /// </summary>
        public bool cancelNextCalls;
    }
}
