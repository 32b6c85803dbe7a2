/*
 * Defines a serializable exception type with no members of its own: three public constructors
 * forward nothing, a message, or a message and an inner exception to Exception, and a protected
 * one rebuilds an instance from serialized data.
 */
using System;

using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Serializable]
    public class GraphicsException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GraphicsException () { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GraphicsException (string message) : base (message) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GraphicsException (string message, Exception inner) : base (message, inner) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected GraphicsException (
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base (info, context) { }

    }
}
