/*
 * Runs an async func through an object that remembers completion. SharedTask completes its source
 * after the first func that finishes; with RunOnlyOnce, later calls await that source instead of
 * running again. SharedTask<T> instead swaps in a freshly completed source after each run or
 * SetResult, so with RunOnlyOnce it hands back the newest stored value.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util {
    public class SharedTask {
        TaskCompletionSource<bool> tcs;

        public bool RunOnlyOnce {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SharedTask(bool runOnlyOnce = false) {
            RunOnlyOnce = runOnlyOnce;
            tcs = new TaskCompletionSource<bool>();
        }

        public async Task TaskFunc(System.Func<Task> func) {
            // Without RunOnlyOnce every call runs func. A func that throws leaves tcs incomplete,
            // so the next call runs func again.
            if (RunOnlyOnce && tcs.Task.IsCompleted) {
                await tcs.Task;
                return;
            }
            await func();
            // TrySetResult is used because after the first run the source is already complete, and
            // SetResult would throw there.
            tcs.TrySetResult(true);
        }

        /// <summary>
        /// One source serves the object's lifetime, so once cancelled, Token stays cancelled for
        /// every later run.
        /// </summary>
        readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        /// <summary>
        /// The token a run watches; Cancel cancels it.
        /// </summary>
        public CancellationToken Token {
            get { return cancellation.Token; }
        }

        /// <summary>
        /// Asks the run in progress to stop: its Token is cancelled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel() {
            cancellation.Cancel();
        }
    }

    public class SharedTask<T> {
        TaskCompletionSource<T> tcs;

        public bool RunOnlyOnce {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)] private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SharedTask(T result, bool runOnlyOnce = false) {
            RunOnlyOnce = runOnlyOnce;
            tcs = new TaskCompletionSource<T>();
            // Starts already complete, so with runOnlyOnce true the first TaskFunc returns result
            // without calling func.
            tcs.SetResult(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SharedTask(bool runOnlyOnce = false) {
            RunOnlyOnce = runOnlyOnce;
            tcs = new TaskCompletionSource<T>();
        }

        public async Task<T> TaskFunc(System.Func<Task<T>> func) {
            if (RunOnlyOnce == true && tcs.Task.IsCompleted) {
                return await tcs.Task;
            }
            // The new completed source replaces tcs only after func succeeds; if func throws, the
            // previous result stays in place.
            var completion = new TaskCompletionSource<T>();
            completion.SetResult(await func());
            tcs = completion;
            return await tcs.Task;
        }

        /// <summary>
        /// Stores result as the newest completed run, as a successful TaskFunc does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetResult(T result) {
            var completion = new TaskCompletionSource<T>();
            completion.SetResult(result);
            // Replacing tcs leaves any task handed out earlier unchanged; later calls see the new
            // value.
            tcs = completion;
        }

        /// <summary>
        /// SetResult that hands back this task, for use in update factories.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SharedTask<T> SetTaskResult(T result) {
            SetResult(result);
            return this;
        }
    }
}
