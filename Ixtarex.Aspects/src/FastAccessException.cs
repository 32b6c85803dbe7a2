/*
 * Defines FastAccessException, which FastAccess.MemberAccessError throws for a token that names no
 * member. The exception carries that token in Token: constructors that take an int store it, and
 * the others leave it 0.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Ixtarex.Aspects
{
    [Serializable]
    public class FastAccessException : Exception
    {
        /// <summary>
        /// Stays 0 unless a constructor that takes a token, or the Token setter, writes it.
        /// </summary>
        int token;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessException()
        {
        }

        /// <summary>
        /// Formats the token in lowercase hex; for example, 255 gives the message "unknown fast
        /// token 0xff".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessException(int token)
            : base("unknown fast token 0x" + token.ToString("x"))
        {
            this.token = token;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessException(string message, int token)
            : base(message)
        {
            this.token = token;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessException(string message)
            : base(message)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessException(string message, Exception inner)
            : base(message, inner)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessException(string message, int token, Exception inner)
            : base(message, inner)
        {
            this.token = token;
        }

        public int Token
        {
            get { return token; }
            // Changing Token after construction leaves the message with the value it was built
            // from.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { token = value; }
        }

        /// <summary>
        /// Reads nothing for token, so a deserialized instance reports Token 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected FastAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
