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

        /// <summary>
        /// Calls the listener each time a message of that name is sent.
        /// </summary>
        public static void AddListener(string message, Action listener)
        {
            Action current;
            listeners.TryGetValue(message, out current);
            listeners[message] = current + listener;
        }
    }
}
