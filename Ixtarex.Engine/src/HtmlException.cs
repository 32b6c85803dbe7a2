/*
 * An exception type with the three usual constructors: none, a message, and a message with the
 * inner exception that caused it. It adds no members of its own.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class HtmlException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HtmlException()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HtmlException(string message)
            : base(message)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HtmlException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
