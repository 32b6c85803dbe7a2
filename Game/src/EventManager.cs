using System;

namespace Game
{
    /// <summary>
    /// The game's messages by name: SendMessage raises MessageSent with the call's arguments,
    /// for whoever listens (the UI may subscribe).
    /// </summary>
    public partial class EventManager
    {
        public static event Action<object, string, object[]> MessageSent;

        private static readonly System.Collections.Generic.Dictionary<string, Action> listeners = new System.Collections.Generic.Dictionary<string, Action>();

        public static void SendMessage(object target, string message, params object[] args)
        {
            MessageSent?.Invoke(target, message, args);
            Action listener;
            if (message != null && listeners.TryGetValue(message, out listener))
                listener?.Invoke();
        }

        private static EventManager instance;

        private readonly System.Collections.Generic.Dictionary<string, DateTime> timers = new System.Collections.Generic.Dictionary<string, DateTime>();

        /// <summary>
        /// The game's event manager, which times the player's steps for the analytics: made at its
        /// first use.
        /// </summary>
        public static EventManager GetInstance()
        {
            return instance ?? (instance = new EventManager());
        }

        /// <summary>
        /// Starts the timer of that name (again, from now).
        /// </summary>
        public void StartTimer(string name)
        {
            timers[name] = DateTime.UtcNow;
        }

        /// <summary>
        /// Sends the seconds since the timer of that name started, as the analytics event of that
        /// name; a timer never started sends nothing.
        /// </summary>
        public void ComputeAndSendElapsedTime(string name)
        {
            DateTime start;
            if (timers.TryGetValue(name, out start))
                SendNonGameplayEventToDeltaDNA(name, new PropertyParser().AddProperty("elapsedTime", (DateTime.UtcNow - start).TotalSeconds).GetProperty());
        }

        /// <summary>
        /// Sends an event that is no step of a fight (a menu's, a result's) to the analytics.
        /// </summary>
        public void SendNonGameplayEventToDeltaDNA(string name, System.Collections.Generic.Dictionary<string, object> properties)
        {
            Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent(name, properties);
        }

        /// <summary>
        /// Calls the listener each time a message of that name is sent.
        /// </summary>
        public static void AddListener(string message, Action listener)
        {
            Action current;
            listeners.TryGetValue(message, out current);
            listeners[message] = current + listener;
        }

        /// <summary>
        /// Stops calling the listener for messages of that name.
        /// </summary>
        public static void RemoveListener(string message, Action listener)
        {
            Action current;
            if (listeners.TryGetValue(message, out current))
                listeners[message] = current - listener;
        }
    }

    /// <summary>
    /// The properties of an analytics event, added one a call.
    /// </summary>
    public class PropertyParser
    {
        private readonly System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();

        public PropertyParser AddProperty(string name, object value)
        {
            properties[name] = value;
            return this;
        }

        public System.Collections.Generic.Dictionary<string, object> GetProperty()
        {
            return properties;
        }
    }
}
