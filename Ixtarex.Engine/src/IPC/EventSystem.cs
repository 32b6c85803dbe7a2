using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.IPC
{
    /// <summary>
    /// The messages the world's parts tell each other by name (through the world's EventWatcher).
    /// </summary>
    public static class EventSystem
    {
        static readonly ConcurrentDictionary<string, Message> messages = new ConcurrentDictionary<string, Message>();

        /// <summary>
        /// A message of a name; the same name always gives the same message.
        /// </summary>
        public sealed class Message
        {
            public string Name { get; private set; }

            internal Message(string name)
            {
                Name = name;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// The message of that name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Message Msg(string name)
        {
            return messages.GetOrAdd(name, n => new Message(n));
        }
    }
}
