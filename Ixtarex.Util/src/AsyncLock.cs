/*
 * Gives async code mutual exclusion over a one-slot SemaphoreSlim: LockAsync takes the slot and
 * yields a Releaser whose Dispose gives it back, so callers await it inside a using block. The
 * constructor builds one completed Releaser task, which every uncontended call reuses.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util {
    public class AsyncLock {
        private readonly SemaphoreSlim semaphore;
        private readonly Task<Releaser> releaser;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AsyncLock() {
            semaphore = new SemaphoreSlim(1);
            releaser = Task.FromResult(new Releaser(this));
        }

        /// <summary>
        /// Waits for the lock; dispose the releaser to let the next waiter in. An uncontended
        /// lock completes at once with a cached task.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<Releaser> LockAsync() {
            var wait = semaphore.WaitAsync();

            if (wait.IsCompleted)
                return releaser;

            // A contended wait yields a fresh Releaser once the semaphore admits the caller;
            // ExecuteSynchronously runs this small continuation inline where the wait completes.
            return wait.ContinueWith((_, state) => new Releaser((AsyncLock)state), this,
                CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        public struct Releaser : IDisposable {
            private readonly AsyncLock toRelease;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal Releaser(AsyncLock toRelease) {
                this.toRelease = toRelease;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose() {
                // A default Releaser holds no lock, and disposing it does nothing.
                if (toRelease != null)
                    toRelease.semaphore.Release();
            }
        }
    }
}
