using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.IPC
{
    /// <summary>
    /// The world's watcher of named messages (EventSystem.Msg): what a part raises under a message
    /// reaches every handler registered for it, with its sender and argument.
    /// </summary>
    [Component("Engine/Event Watcher", false)]
    public class EventWatcher : Component
    {
        readonly Dictionary<EventSystem.Message, List<Delegate>> handlers = new Dictionary<EventSystem.Message, List<Delegate>>();

        /// <summary>
        /// The handler (sender, argument) is called for each raise of the message from now on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterEvent(EventSystem.Message message, Delegate handler)
        {
            List<Delegate> registered;
            if (!handlers.TryGetValue(message, out registered))
                handlers[message] = registered = new List<Delegate>();
            registered.Add(handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterEvent(EventSystem.Message message, Delegate handler)
        {
            List<Delegate> registered;
            if (handlers.TryGetValue(message, out registered))
                registered.Remove(handler);
        }

        /// <summary>
        /// Calls the message's handlers, in their order, with the sender and argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Raise(EventSystem.Message message, object sender, object argument)
        {
            List<Delegate> registered;
            if (!handlers.TryGetValue(message, out registered))
                return;
            foreach (Delegate handler in registered.ToArray())
                handler.DynamicInvoke(sender, argument);
        }
    }
}
