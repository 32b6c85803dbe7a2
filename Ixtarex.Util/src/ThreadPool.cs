using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util {
    /// <summary>
    /// Workers take from every queue in one call, so each queue gets the same workers. Dispose
    /// stops them by cancelling the shared token.
    /// </summary>
    public class ThreadPool : IDisposable {
        private BlockingCollection<Task>[] workQueues;
        private CancellationTokenSource cancellation;

        public ThreadPool(int count, Action initialization = null) { //! initialization (for networking special stuff)
            workQueues = new BlockingCollection<Task>[count];
            for (int i = 0; i < count; ++i)
                workQueues[i] = new BlockingCollection<Task>(new ConcurrentQueue<Task>());
            cancellation = new CancellationTokenSource();

            // LongRunning gives each worker its own thread, so the blocking loop below never ties
            // up a shared pool thread.
            for (int i = 0; i < count; ++i)
                new Task(() => {
                    // Runs once on each worker thread, before that worker takes any task.
                    if (initialization != null)
                        initialization();

                    try {
                        Worker();
                    } catch (OperationCanceledException) {
                        //! (eat)
                    }
                }, TaskCreationOptions.LongRunning).Start();
        }

        /// <summary>
        /// Queues work for the workers. Each priority has its queue (the last queue serves the
        /// priorities past the pool's count), and a free worker takes from the first non-empty
        /// queue, so higher priorities go first. The returned task ends when the work has run.
        /// </summary>
        public Task Enqueue(Action work, Priority priority = Priority.Normal) {
            var task = new Task(work);

            workQueues[Math.Min((int)priority, workQueues.Length - 1)].Add(task);

            return task;
        }

        /// <summary>
        /// Runs the work on a thread of the system's pool; the task ends when it has run.
        /// </summary>
        public static Task CreateAndStart(Action work) {
            return Task.Run(work);
        }

        public void Dispose() {
            // Only signals the workers; tasks still queued and not yet taken are never run.
            cancellation.Cancel();
        }

        private void Worker() {
            Task task;
            while (true) {
                // Blocks until any queue has a task, and throws OperationCanceledException once
                // the token is cancelled. The worker wrapper catches it and the worker ends.
                BlockingCollection<Task>.TakeFromAny(workQueues, out task, cancellation.Token);
                // The task runs inline on this worker thread, so one worker runs one task at a
                // time.
                task.RunSynchronously();
            }
        }

        public enum Priority {
            High,
            Normal,
            Low
        }
    }
}
