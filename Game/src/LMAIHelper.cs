using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Keeps, for each event name, the listeners registered for it (a listener is held once).
    /// </summary>
    public static class LMAIHelper
    {
        private static readonly Dictionary<string, List<object>> listeners = new Dictionary<string, List<object>>();

        /// <summary>
        /// Removes the listener from the event's list when it is in it.
        /// </summary>
        public static void StopListeningEventIfInVector(object listener, string eventName)
        {
            List<object> list;
            if (listeners.TryGetValue(eventName, out list))
                list.Remove(listener);
        }

        /// <summary>
        /// Adds the listener to the event's list unless it is already in it.
        /// </summary>
        public static void ListenEventIfNotInVector(object listener, string eventName)
        {
            List<object> list;
            if (!listeners.TryGetValue(eventName, out list))
                listeners[eventName] = list = new List<object>();
            if (!list.Contains(listener))
                list.Add(listener);
        }
    }
}
