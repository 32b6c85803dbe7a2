/*
 * Runs work on one target thread for callers on any thread. A call made from the target thread
 * runs its work inline. A call from any other thread wraps the work in a handle, puts it in a
 * locked queue and awaits the handle's completion. The target thread must call ExecuteInvokes from
 * time to time to run the queued handles. Each handle completes through a TaskCompletionSource, so
 * results, exceptions and cancellation reach the waiting caller. The caller's wait token ends only
 * its own wait; it does not take the work back out of the queue.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Ixtarex.Engine
{
    public class ThreadInvoker
    {
        /// <summary>
        /// Shared by callers on every thread and by the draining thread. Each Enqueue and Dequeue
        /// locks on the queue object itself. It is typed as IHandle so that plain and generic
        /// handles can share it.
        /// </summary>
        private Queue<IHandle> ActionsToInvoke;
        public Thread TargetThread
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set;
        }

        /// <summary>
        /// Compares thread references. If TargetThread is null this is true on every thread, so
        /// every overload queues its work and nothing runs inline.
        /// </summary>
        public virtual bool InvokeRequired
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Thread.CurrentThread != TargetThread;
            }
        }
        /// <summary>
        /// The exact opposite of InvokeRequired, so the overloads' test "CanExecuteInvokes ||
        /// !InvokeRequired" picks the same case through either property.
        /// </summary>
        public virtual bool CanExecuteInvokes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Thread.CurrentThread == TargetThread;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThreadInvoker(Thread targetThread)
        {
            TargetThread = targetThread;

            ActionsToInvoke = new Queue<IHandle>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteInvokes(CancellationToken ct)
        {
            // The count is read once, so handles added during this drain wait for the next call.
            // This includes handles queued by the running actions. An action that queues more work
            // therefore cannot keep this loop going forever.
            int count;
            lock (ActionsToInvoke)
                count = ActionsToInvoke.Count;

            for (int i = 0; i < count; ++i)
            {
                IHandle curHandle;
                // The lock covers only the Dequeue. Each handle then runs unlocked, so other
                // threads can keep enqueueing while it executes.
                lock (ActionsToInvoke)
                    curHandle = ActionsToInvoke.Dequeue();

                // Queued work runs on whichever thread calls this method. The loop never checks
                // ct; the token only reaches each handle as its execToken. An exception thrown by
                // Run leaves this method, and the handles not yet dequeued stay queued.
                curHandle.Run(ct);
            }
        }

        public async Task WaitForExecution(Action action, CancellationToken waitToken)
        {
            // Inline path: the action runs now on this thread, and any exception it throws faults
            // the returned task directly.
            if (CanExecuteInvokes || !InvokeRequired)
            {
                //We can run this action : execute
                action();
                return;
            }

            // The catch turns an exception into a rejection of the handle. The error then surfaces
            // in the awaiting caller instead of escaping ExecuteInvokes.
            var handle = new Handle((IPromise promise, CancellationToken execToken) => { try { action(); } catch (Exception e) { ((Handle)promise).Reject(e); return; } promise.Resolve(); });
            lock (ActionsToInvoke)
                ActionsToInvoke.Enqueue(handle);
            // With a waitToken that is already cancelled, this throws at once, but the handle
            // stays queued and still runs on a later drain.
            await handle.WaitForExecution(waitToken);
        }

        public async Task WaitForExecution(Action<CancellationToken> action, CancellationToken waitToken)
        {
            if (CanExecuteInvokes || !InvokeRequired)
            {
                //We can run this action : execute
                action(CancellationToken.None);
                return;
            }

            // execToken is the token given to ExecuteInvokes, whereas the inline path above passes
            // CancellationToken.None.
            var handle = new Handle((IPromise promise, CancellationToken execToken) => { try { action(execToken); } catch (Exception e) { ((Handle)promise).Reject(e); return; } promise.Resolve(); });
            lock (ActionsToInvoke)
                ActionsToInvoke.Enqueue(handle);
            await handle.WaitForExecution(waitToken);
        }

        public async Task WaitForExecution(Func<Task> action, CancellationToken waitToken)
        {
            if (CanExecuteInvokes || !InvokeRequired)
            {
                //We can run this action : execute
                await action();
                return;
            }

            // On the target thread, only the task is started. ExecuteInvokes moves on without
            // waiting for it, and the promise settles in the continuation whenever the task ends.
            var handle = new Handle((IPromise promise, CancellationToken execToken) => { HandleTask(action, promise, execToken); });
            lock (ActionsToInvoke)
                ActionsToInvoke.Enqueue(handle);
            await handle.WaitForExecution(waitToken);
        }

        public async Task WaitForExecution(Func<CancellationToken, Task> action, CancellationToken waitToken)
        {
            if (CanExecuteInvokes || !InvokeRequired)
            {
                //We can run this action : execute
                await action(CancellationToken.None);
                return;
            }

            var handle = new Handle((IPromise promise, CancellationToken execToken) => { HandleTask(action, promise, execToken); });
            lock (ActionsToInvoke)
                ActionsToInvoke.Enqueue(handle);
            await handle.WaitForExecution(waitToken);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleTask(Func<CancellationToken, Task> task, IPromise promise, CancellationToken token)
        {
            // The promise is resolved when the task ends, or rejected if it faults or is cancelled.
            task(token).ContinueWith(t => { if (t.Status == TaskStatus.RanToCompletion) promise.Resolve(); else ((Handle)promise).Reject(t.IsCanceled ? null : t.Exception.InnerException); });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleTask(Func<Task> task, IPromise promise, CancellationToken token)
        {
            // The promise is resolved when the task ends, or rejected if it faults or is cancelled.
            task().ContinueWith(t => { if (t.Status == TaskStatus.RanToCompletion) promise.Resolve(); else ((Handle)promise).Reject(t.IsCanceled ? null : t.Exception.InnerException); });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleTask<T>(Func<CancellationToken, Task<T>> taskExecutionFunc, IPromise<T> promise, CancellationToken token)
        {
            // A faulted task is rejected with the first inner exception of its AggregateException,
            // so a task failing with X rejects with X. A cancelled task rejects with null, which
            // makes the waiter see a cancellation.
            taskExecutionFunc(token).ContinueWith(t => { if (t.Status == TaskStatus.RanToCompletion) promise.Resolve(t.Result); else ((Handle<T>)promise).Reject(t.IsCanceled ? null : t.Exception.InnerException); });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleTask<T>(Func<Task<T>> taskExecutionFunc, IPromise<T> promise, CancellationToken token)
        {
            taskExecutionFunc().ContinueWith(t => { if (t.Status == TaskStatus.RanToCompletion) promise.Resolve(t.Result); else ((Handle<T>)promise).Reject(t.IsCanceled ? null : t.Exception.InnerException); });
        }

        public async Task<T> WaitForExecution<T>(Func<CancellationToken, Task<T>> task, CancellationToken waitToken)
        {
            if (CanExecuteInvokes || !InvokeRequired)
            {
                //We can run this action : execute
                return await task(CancellationToken.None);
            }

            // This overload checks an already-cancelled token before enqueueing, so in that case
            // nothing is queued and nothing runs later.
            if (waitToken.IsCancellationRequested)
            {
                Debug.WriteLine("FATAL: Wait canceled");
                waitToken.ThrowIfCancellationRequested();
            }

            // The work is started on the target thread and settled by HandleTask's continuation,
            // exactly as in the non-generic task overloads.
            var handle = new Handle<T>((IPromise<T> promise, CancellationToken execToken) => { HandleTask<T>(task, promise, execToken); });
            lock (ActionsToInvoke)
                ActionsToInvoke.Enqueue(handle);

            return await handle.WaitForExecution(waitToken);
        }

        public async Task<T> WaitForExecution<T>(Func<Task<T>> task, CancellationToken waitToken)
        {
            if (CanExecuteInvokes || !InvokeRequired)
            {
                //We can run this action : execute
                return await task();
            }

            if (waitToken.IsCancellationRequested)
            {
                Debug.WriteLine("FATAL: Wait canceled");
                waitToken.ThrowIfCancellationRequested();
            }

            var handle = new Handle<T>((IPromise<T> promise, CancellationToken execToken) => { HandleTask<T>(task, promise, execToken); });
            lock (ActionsToInvoke)
                ActionsToInvoke.Enqueue(handle);

            return await handle.WaitForExecution(waitToken);
        }

        public async Task<T> WaitForExecution<T>(Func<CancellationToken, T> func, CancellationToken waitToken)
        {
            if (CanExecuteInvokes || !InvokeRequired)
            {
                //We can run this action : execute
                return await Task.FromResult<T>(func(CancellationToken.None));
            }

            if (waitToken.IsCancellationRequested)
            {
                Debug.WriteLine("FATAL: Wait canceled");
                waitToken.ThrowIfCancellationRequested();
            }

            // The result is kept in a local so that only func itself sits inside the try. A
            // failure rejects the handle; a success resolves it with the value.
            var handle = new Handle<T>((IPromise<T> promise, CancellationToken execTask) => { T result; try { result = func(execTask); } catch (Exception e) { ((Handle<T>)promise).Reject(e); return; } promise.Resolve(result); });
            lock (ActionsToInvoke)
                ActionsToInvoke.Enqueue(handle);

            return await handle.WaitForExecution(waitToken);
        }

        public async Task<T> WaitForExecution<T>(Func<T> func, CancellationToken waitToken)
        {
            if (CanExecuteInvokes || !InvokeRequired)
            {
                //We can run this action : execute
                return await Task.FromResult<T>(func());
            }

            if (waitToken.IsCancellationRequested)
            {
                Debug.WriteLine("FATAL: Wait canceled");
                waitToken.ThrowIfCancellationRequested();
            }

            // func takes no token, so the execTask supplied by ExecuteInvokes goes unused here.
            var handle = new Handle<T>((IPromise<T> promise, CancellationToken execTask) => { T result; try { result = func(); } catch (Exception e) { ((Handle<T>)promise).Reject(e); return; } promise.Resolve(result); });
            lock (ActionsToInvoke)
                ActionsToInvoke.Enqueue(handle);

            return await handle.WaitForExecution(waitToken);
        }

        /// <summary>
        /// Promise style: the action receives the handle and must call Resolve itself, and the
        /// caller's wait ends only then. Resolving may happen later and from another thread. This
        /// overload tests only CanExecuteInvokes, and the handle does not catch exceptions from the
        /// action.
        /// </summary>
        public async Task<T> WaitForExecution<T>(Action<IPromise<T>,CancellationToken> action, CancellationToken waitToken)
        {
            if (CanExecuteInvokes)
            {
                //We can run this action : execute
                Handle<T> handle = new Handle<T>(action);
                // Even on the target thread, the action runs first and then the wait follows, so
                // an action that resolves asynchronously still works. An exception from the action
                // escapes here before the wait.
                handle.Run(CancellationToken.None);

                return await handle.WaitForExecution(waitToken);
            }
            else
            {
                //We have a handle to wait on.
                var handle = new Handle<T>(action);
                lock (ActionsToInvoke)
                    ActionsToInvoke.Enqueue(handle);

                // Queued without any catch, so an exception from the action is thrown out of
                // ExecuteInvokes instead of rejecting this handle.
                return await handle.WaitForExecution(waitToken);
            }
        }

        /// <summary>
        /// Adapts a one-argument action to the two-argument handle by dropping the execution token.
        /// </summary>
        public async Task<T> WaitForExecution<T>(Action<IPromise<T>> action, CancellationToken waitToken)
        {
            if (CanExecuteInvokes)
            {
                //We can run this action : execute
                Handle<T> handle = new Handle<T>((IPromise<T> promise, CancellationToken execToken) => { action(promise); });
                handle.Run(CancellationToken.None);

                return await handle.WaitForExecution(waitToken);
            }
            else
            {
                //Queue the action, and wait for its execution.
                var handle = new Handle<T>((IPromise<T> promise, CancellationToken execToken) => { action(promise); });
                lock (ActionsToInvoke)
                    ActionsToInvoke.Enqueue(handle);

                return await handle.WaitForExecution(waitToken);
            }
        }

        /// <summary>
        /// Non-generic handle. It only signals completion; the bool in its TaskCompletionSource is
        /// never read by the waiters.
        /// </summary>
        protected class Handle : IPromise, IAwaiter, IHandle
        {
            private System.Threading.Tasks.TaskCompletionSource<bool> WaitSource;

            /// <summary>
            /// Set after the TaskCompletionSource has been settled, and checked by Run to skip work
            /// that is already finished.
            /// </summary>
            public bool IsResolved
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }

            public Action<IPromise,CancellationToken> InnerAction
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }

            //For debugging uses
            private string File;
            /// <summary>
            /// Filled by the compiler's caller-info attributes where the handle is constructed. For
            /// the handles built in this class, that site is the WaitForExecution overload that
            /// created them.
            /// </summary>
            private string Member;
            private int Line;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Handle(Action<IPromise, CancellationToken> action, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line=0)
            {
                File = file;
                Member = member;
                Line = line;

                InnerAction = action;
                WaitSource = new System.Threading.Tasks.TaskCompletionSource<bool>();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Run(CancellationToken ct)
            {
                // A handle that is already resolved or rejected is not run again, for example when
                // a promise-style action resolved it before the queue reached it.
                if (IsResolved)
                    return;

                InnerAction(this,ct);
            }

            public async Task WaitForExecution(CancellationToken ct)
            {
                // The delay never ends by itself; it finishes when ct is cancelled or once the wait is over.
                // Cancelling stops only this wait; the handle stays queued and still runs on the
                // next ExecuteInvokes.
                Task finished;
                using (var waitCts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    finished = await Task.WhenAny(WaitSource.Task, Task.Delay(Timeout.Infinite, waitCts.Token));
                    // Cancelling the linked source ends the infinite delay when the work finished
                    // first, so that delay does not stay registered on ct.
                    waitCts.Cancel();
                }
                if (finished != WaitSource.Task)
                    ct.ThrowIfCancellationRequested();

                // Rethrows the rejection's exception, or raises a cancellation after Reject(null).
                // Otherwise it simply completes.
                await WaitSource.Task;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Resolve()
            {
                // SetResult throws InvalidOperationException if the source is already completed,
                // so a second Resolve, or a Resolve after Reject, throws.
                WaitSource.SetResult(true);
                IsResolved = true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void Reject(Exception error)
            {
                // A null error marks the work as cancelled.
                if (error == null)
                    WaitSource.SetCanceled();
                else
                    WaitSource.SetException(error);
                IsResolved = true;
            }

            /// <summary>
            /// Waits for completion with no way to cancel the wait.
            /// </summary>
            public async Task WaitForExecution()
            {
                await WaitSource.Task;
            }
        }

        /// <summary>
        /// Same protocol as Handle, but the completion carries a value of type T back to the
        /// caller.
        /// </summary>
        protected class Handle<T> : IPromise<T>, IAwaiter<T>, IHandle
        {
            private System.Threading.Tasks.TaskCompletionSource<T> WaitSource;

            public bool IsResolved
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }

            /// <summary>
            /// Holds default(T) until Resolve stores the value, which happens before the waiters
            /// are released.
            /// </summary>
            public T Result
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }

            public Action<IPromise<T>, CancellationToken> InnerAction
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }

            //For debugging uses
            private string File;
            private string Member;
            private int Line;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Handle(Action<IPromise<T>, CancellationToken> action, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line=0)
            {
                File = file;
                Member = member;
                Line = line;

                InnerAction = action;
                WaitSource = new System.Threading.Tasks.TaskCompletionSource<T>();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Run(CancellationToken ct)
            {
                if (IsResolved)
                    return;

                InnerAction(this,ct);
            }

            public async Task<T> WaitForExecution(CancellationToken ct)
            {
                Task finished;
                using (var waitCts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    finished = await Task.WhenAny(WaitSource.Task, Task.Delay(Timeout.Infinite, waitCts.Token));
                    waitCts.Cancel();
                }
                // Example: if ct is cancelled while the handle is still queued, the delay wins the
                // race and this throws OperationCanceledException. The handle itself still runs on
                // the next drain.
                if (finished != WaitSource.Task)
                    ct.ThrowIfCancellationRequested();

                return await WaitSource.Task;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Resolve(T result)
            {
                // Stored before SetResult, so continuations that run synchronously on completion
                // already see Result.
                Result = result;

                WaitSource.SetResult(result);

                IsResolved = true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void Reject(Exception error)
            {
                // A null error marks the work as cancelled.
                if (error == null)
                    WaitSource.SetCanceled();
                else
                    WaitSource.SetException(error);
                IsResolved = true;
            }

            /// <summary>
            /// The generic result is returned, or the stored exception or cancellation is rethrown,
            /// with no cancellation of the wait itself.
            /// </summary>
            public async Task<T> WaitForExecution()
            {
                return await WaitSource.Task;
            }
        }

        /// <summary>
        /// Lets a caller await a handle's completion, with or without a token that ends only the
        /// wait.
        /// </summary>
        public interface IAwaiter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            Task WaitForExecution(CancellationToken ct);
            [MethodImpl(MethodImplOptions.NoInlining)]
            Task WaitForExecution();
        }

        /// <summary>
        /// Exposes only success; Reject is internal to the handle classes, so code holding just
        /// this interface cannot fail the work.
        /// </summary>
        public interface IPromise
        {
            bool IsResolved
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            void Resolve();
        }

        public interface IAwaiter<T>
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            Task<T> WaitForExecution(CancellationToken ct);
        }

        /// <summary>
        /// Given to promise-style actions; calling Resolve delivers the value to the caller
        /// awaiting the handle.
        /// </summary>
        public interface IPromise<T>
        {
            T Result
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
            }

            bool IsResolved
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            void Resolve(T result);
        }

        /// <summary>
        /// The shared queue type. ExecuteInvokes needs only Run, whatever the handle's result type.
        /// </summary>
        private interface IHandle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            void Run(CancellationToken ct);
        }
    }
}
