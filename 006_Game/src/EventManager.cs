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

        public static void SendMessage(object target, string message, params object[] args)
        {
            MessageSent?.Invoke(target, message, args);
        }
    }
}
