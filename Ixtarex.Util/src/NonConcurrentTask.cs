using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util {
    /// <summary>
    /// Runs at most concurrentTaskCount funcs at a time; extra callers wait their turn.
    /// </summary>
    public class NonConcurrentTask {
        SemaphoreSlim semaphore;
        CancellationTokenSource cancellation = new CancellationTokenSource();
        int running;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NonConcurrentTask(int concurrentTaskCount = 1) {
            // A count of 0 makes every call wait until ct is canceled; a negative count throws
            // ArgumentOutOfRangeException.
            semaphore = new SemaphoreSlim(concurrentTaskCount);
        }

        /// <summary>
        /// True while a func holds a slot.
        /// </summary>
        public bool IsRunning {
            get { return Volatile.Read(ref running) > 0; }
        }

        /// <summary>
        /// Cancels the callers still waiting for a slot, without throwing; later calls wait anew.
        /// </summary>
        public void CancelSafe() {
            var old = Interlocked.Exchange(ref cancellation, new CancellationTokenSource());
            try {
                old.Cancel();
            }
            catch (System.AggregateException) {
            }
        }

        public async Task TaskFunc(System.Func<Task> func, CancellationToken ct = default(CancellationToken)) {
            // The wait sits outside try, so a canceled wait never releases a slot it did not take.
            using var wait = CancellationTokenSource.CreateLinkedTokenSource(ct, cancellation.Token);
            ct = wait.Token;
            await semaphore.WaitAsync(ct);
            Interlocked.Increment(ref running);
            try {
                await func();
            }
            finally {
                Interlocked.Decrement(ref running);
                semaphore.Release();
            }
        }
    }

    public class NonConcurrentTask<T> {
        SemaphoreSlim semaphore;
        CancellationTokenSource cancellation;
        Task<T> task;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NonConcurrentTask(int concurrentTaskCount = 1) {
            semaphore = new SemaphoreSlim(concurrentTaskCount);
        }

        /// <summary>
        /// Starts func at once; Cancel cancels the token it was given, IsDone tells when it ended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NonConcurrentTask(System.Func<CancellationToken, Task<T>> func) : this() {
            cancellation = new CancellationTokenSource();
            var ct = cancellation.Token;
            task = TaskFunc(() => func(ct), ct);
        }

        /// <summary>
        /// True once the func started by the constructor has ended (or when none was started).
        /// </summary>
        public bool IsDone {
            get { return task == null || task.IsCompleted; }
        }

        /// <summary>
        /// Cancels the token of the func started by the constructor.
        /// </summary>
        public void Cancel() {
            if (cancellation != null)
                cancellation.Cancel();
        }

        /// <summary>
        /// Runs func when its turn comes, handing it a token of its own that follows the caller's.
        /// </summary>
        public async Task<T> Start(CancellationToken ct, System.Func<CancellationToken, Task<T>> func) {
            using (var own = CancellationTokenSource.CreateLinkedTokenSource(ct))
                return await TaskFunc(() => func(own.Token), ct);
        }

        public async Task<T> TaskFunc(System.Func<Task<T>> func, CancellationToken ct = default(CancellationToken)) {
            await semaphore.WaitAsync(ct);
            try {
                return await func();
            }
            finally {
                semaphore.Release();
            }
        }
    }
}
