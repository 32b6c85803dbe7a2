using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Locks held for a using block: Lock enters the object's monitor, and disposing what it
    /// gives back leaves it.
    /// </summary>
    internal static class SyncImpl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Releaser Lock(object target)
        {
            Monitor.Enter(target);
            return new Releaser(target);
        }

        public struct Releaser : IDisposable
        {
            private readonly object target;

            internal Releaser(object target)
            {
                this.target = target;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                Monitor.Exit(target);
            }
        }
    }
}
