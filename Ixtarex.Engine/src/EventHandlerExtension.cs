using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Raises an event kept as a plain EventHandler (or EventHandler<T>) field, when anyone listens.
    /// </summary>
    public static class EventHandlerExtension
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Raise(this EventHandler handler, object sender, EventArgs e)
        {
            handler?.Invoke(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Raise<T>(this EventHandler<T> handler, object sender, T e)
        {
            handler?.Invoke(sender, e);
        }
    }
}
