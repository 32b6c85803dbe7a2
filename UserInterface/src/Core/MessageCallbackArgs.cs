using System.Collections.Generic;

namespace UserInterface.Core
{
    /// <summary>
    /// The arguments a message's callback (an animation's step) gets, in order, each with its name.
    /// </summary>
    public class MessageCallbackArgs
    {
        private readonly List<object> arguments = new List<object>();
        private readonly List<string> names = new List<string>();

        public MessageCallbackArgs(object[] arguments = null)
        {
            if (arguments != null)
            {
                this.arguments.AddRange(arguments);
                names.AddRange(new string[arguments.Length]);
            }
        }

        /// <summary>
        /// Arguments of their own, empty.
        /// </summary>
        public static MessageCallbackArgs GetInstance()
        {
            return new MessageCallbackArgs();
        }

        public void AppendArgument(object argument, string name)
        {
            arguments.Add(argument);
            names.Add(name);
        }

        /// <summary>
        /// The argument at that place as a T (its default when there is none or it is no T).
        /// </summary>
        public T Get<T>(int index)
        {
            return index >= 0 && index < arguments.Count && arguments[index] is T ? (T)arguments[index] : default(T);
        }
    }
}
