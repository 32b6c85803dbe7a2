using System;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A group's synchronizer: the calls made for the group's members run one at a time, each
    /// with the synchronization context of their world current, so the work they post comes back
    /// on that world's frame.
    /// </summary>
    public class Synchronizer
    {
        private readonly ComponentGroup group;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal Synchronizer(ComponentGroup group)
        {
            this.group = group;
        }

        /// <summary>
        /// Holds the synchronizer (another thread waits) and makes current the context of the
        /// world that the synchronization component belongs to, or of the group's world when there
        /// is none, until the scope is disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDisposable EnterSynchronizationContext(SynchronizationComponent synchronization)
        {
            World world = synchronization != null ? synchronization.World : group.World;
            return new Scope(this, world.Context);
        }

        private sealed class Scope : IDisposable
        {
            private readonly Synchronizer synchronizer;
            private readonly SynchronizationContext previous;

            public Scope(Synchronizer synchronizer, SynchronizationContext context)
            {
                this.synchronizer = synchronizer;
                Monitor.Enter(synchronizer);
                previous = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(context);
            }

            public void Dispose()
            {
                SynchronizationContext.SetSynchronizationContext(previous);
                Monitor.Exit(synchronizer);
            }
        }
    }
}
