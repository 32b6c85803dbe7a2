/*
 * A gate tracks open or closed state through a TaskCompletionSource: a completed task means open.
 * Lock swaps in a fresh pending source, and Unlock completes the current one. Enqueue either runs
 * an action at once or chains it onto the pending task. The nested Checkpoint gives callers a
 * read-only view that relays the gate's events and awaits opening. Dispose detaches the checkpoint
 * and forces the gate open.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
    public class ExecutionGate : IDisposable
    {
        public delegate void OnLockDelegate();
        public delegate void OnUnlockDelegate();

        public interface ICheckpoint
        {
            event OnLockDelegate OnLock;
            event OnUnlockDelegate OnUnlock;

            bool Locked { get; }

            Task WaitForUnlock(CancellationToken ct);
        }

        /// <summary>
        /// After Dispose clears Gate, Locked reports false and WaitForUnlock returns at once, so a
        /// stale checkpoint never blocks.
        /// </summary>
        private class Checkpoint : ICheckpoint, IDisposable
        {
            private ExecutionGate Gate;

            public event OnLockDelegate OnLock;
            public event OnUnlockDelegate OnUnlock;

            public Checkpoint(ExecutionGate parent)
            {
                this.Gate = parent;
                this.Gate.OnLock += this.Gate_OnLock;
                this.Gate.OnUnlock += this.Gate_OnUnlock;
            }

            public void Dispose()
            {
                if (this.Gate == null)
                    return;

                this.Gate.OnLock -= this.Gate_OnLock;
                this.Gate.OnUnlock -= this.Gate_OnUnlock;
                this.Gate = null;
            }

            public bool Locked
            {
                get { return this.Gate != null && this.Gate.IsClosed; }
            }

            public async Task WaitForUnlock(CancellationToken ct)
            {
                ct.ThrowIfCancellationRequested();

                if (this.Gate == null)
                    return;

                // The delay finishes when ct is cancelled or once the wait is over. WhenAny does
                // not rethrow, so the last line turns cancellation into an exception.
                using (var linked = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    // WaitForOpen captures the task that is current when it starts, so an unlock
                    // completes this wait even if the gate is re-locked before the continuation
                    // runs.
                    await Task.WhenAny(this.Gate.WaitForOpen(), Task.Delay(Timeout.Infinite, linked.Token));
                    linked.Cancel();
                }
                ct.ThrowIfCancellationRequested();
            }

            private void Gate_OnLock()
            {
                this.OnLock?.Invoke();
            }

            private void Gate_OnUnlock()
            {
                this.OnUnlock?.Invoke();
            }
        }

        private Checkpoint checkPoint;
        private TaskCompletionSource<bool> gateStateSource;

        public event OnLockDelegate OnLock;
        public event OnUnlockDelegate OnUnlock;

        public ExecutionGate(bool locked = false)
        {
            // A new gate is open unless locked is true, because only an unlocked gate gets its
            // task completed here.
            this.gateStateSource = new TaskCompletionSource<bool>();
            if (!locked)
                this.gateStateSource.TrySetResult(true);

            this.checkPoint = new Checkpoint(this);
        }

        public ICheckpoint CheckPoint
        {
            get { return this.checkPoint; }
        }

        public bool IsClosed
        {
            // IsClosed and IsOpen are always opposites, both read from the current task's
            // completion.
            get { return !this.gateStateSource.Task.IsCompleted; }
        }

        public bool IsOpen
        {
            get { return this.gateStateSource.Task.IsCompleted; }
        }

        public bool Locked
        {
            set
            {
                if (value)
                    this.Lock();
                else
                    this.Unlock();
            }
        }

        public void Lock()
        {
            if (this.IsClosed)
                return;

            // A new source is created only when the old one has already completed. Actions
            // enqueued from now on attach to the new pending task.
            this.gateStateSource = new TaskCompletionSource<bool>();
            this.OnLock?.Invoke();
        }

        public void Unlock()
        {
            if (this.IsOpen)
                return;

            // Enqueued continuations ask to run synchronously, so they normally run inside this
            // call, before OnUnlock is raised.
            this.gateStateSource.TrySetResult(true);
            this.OnUnlock?.Invoke();
        }

        /// <summary>
        /// Runs the action at once while the gate is open; while it is closed, the action runs when
        /// the gate opens, in the order queued.
        /// </summary>
        public void Enqueue(Action action)
        {
            if (this.IsOpen)
                action();
            else
                this.gateStateSource.Task.ContinueWith(_ => action(), TaskContinuationOptions.ExecuteSynchronously);
        }

        public void Dispose()
        {
            if (this.checkPoint != null)
            {
                this.checkPoint.Dispose();
                this.checkPoint = null;
            }

            // Completing the source releases queued actions and pending waits. OnUnlock is not
            // raised here, because Unlock is not called.
            this.gateStateSource.TrySetResult(true);
        }

        private async Task WaitForOpen()
        {
            await this.gateStateSource.Task;
        }
    }
}
