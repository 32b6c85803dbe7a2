using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Relays an event to the listeners of the object it is on: a component hands itself to
    /// BroadcastEvent and every listener of EventBroadcast is told, with that component as sender.
    /// </summary>
    class BroadcastEventComponent : Component
    {
        /// <summary>
        /// Raised by BroadcastEvent; the sender is the component that broadcast.
        /// </summary>
        public event EventHandler EventBroadcast;

        /// <summary>
        /// Tells every listener of this object that <paramref name="sender"/> broadcast its event.
        /// </summary>
        public void BroadcastEvent(Component sender)
        {
            EventBroadcast?.Invoke(sender, EventArgs.Empty);
        }
    }
}
