/*
 * Defines AspectException, an Exception with no fields of its own. Its constructors pass a
 * message, an inner exception or serialized data to the base. One overload takes an int token and
 * builds its message from that number.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Ixtarex.Aspects
{
    [Serializable]
    public class AspectException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AspectException()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AspectException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// A fast-access call with a token that names no member of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AspectException(int token)
            : base("No member under the fast-access token " + token)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AspectException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Restores the exception from serialized data. Since the class keeps no fields of its own,
        /// the base reads all stored state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AspectException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
