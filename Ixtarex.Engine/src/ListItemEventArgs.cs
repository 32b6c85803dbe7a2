using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A component that joins or leaves the world's components (World.ComponentListChanged).
    /// </summary>
    public class ListItemEventArgs : EventArgs
    {
        public enum Event
        {
            Adding,
            Removed,
        }

        public ListItemEventArgs(Event reason, Component value)
        {
            Reason = reason;
            Value = value;
        }

        public Event Reason { get; private set; }

        public Component Value { get; private set; }
    }
}
