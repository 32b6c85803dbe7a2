/*
 * Waits for a SemaphoreSlim and returns a holder whose Dispose releases it once, for use in a
 * using block. A cancelled wait throws before any holder exists, so nothing is released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
    public class SemaphoreHolder : IDisposable
    {
        private System.Threading.SemaphoreSlim semaphore;

        private SemaphoreHolder(System.Threading.SemaphoreSlim semaphore)
        {
            this.semaphore = semaphore;
        }

        public static async Task<SemaphoreHolder> WaitAsync(System.Threading.SemaphoreSlim semaphore, System.Threading.CancellationToken ct)
        {
            await semaphore.WaitAsync(ct).ConfigureAwait(false);
            return new SemaphoreHolder(semaphore);
        }

        public void Dispose()
        {
            semaphore.Release();
        }
    }
}
