using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Raises an event kept as a plain Action field, when anyone listens.
    /// </summary>
    public static class ActionExtension
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Trigger(this Action action)
        {
            action?.Invoke();
        }
    }
}
