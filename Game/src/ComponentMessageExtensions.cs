using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Messages sent to a component of the game by id: handed on as the game's named messages
    /// (EventManager.SendMessage), the component as the target, for whoever listens (the UI).
    /// </summary>
    internal static class ComponentMessageExtensions
    {
        /// <summary>
        /// Sends the component a message of that id for its receiver type, with the arguments.
        /// </summary>
        public static void ReceiveMessage(this Component target, Type receiverType, string messageId, params object[] args)
        {
            EventManager.SendMessage(target, messageId, args);
        }
    }
}
