using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The program's main thread: the application's thread, where work handed to Invoke runs
    /// through the application's context.
    /// </summary>
    public class MainThread
    {
        private static readonly MainThread instance = new MainThread();

        public static MainThread Instance
        {
            get { return instance; }
        }

        public Thread Thread
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GameApplication.Instance.GameApplicationThread; }
        }

        /// <summary>
        /// Runs the action on the main thread, at its next turn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Invoke(Action action)
        {
            GameApplication.Instance.Context.Post(state => action(), null);
        }
    }

    /// <summary>
    /// What an async method awaits to go on on one of the program's threads.
    /// </summary>
    public static class Tasks
    {
        /// <summary>
        /// Awaited, the method goes on on the main thread: at once when it is already there, else
        /// at the main thread's next turn.
        /// </summary>
        public static MainThreadAwaitable MainThread
        {
            get { return default(MainThreadAwaitable); }
        }

        public struct MainThreadAwaitable : INotifyCompletion
        {
            public MainThreadAwaitable GetAwaiter() { return this; }

            public bool IsCompleted
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return Thread.CurrentThread == Ixtarex.Engine.MainThread.Instance.Thread; }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void OnCompleted(Action continuation)
            {
                Ixtarex.Engine.MainThread.Instance.Invoke(continuation);
            }

            public void GetResult() { }
        }
    }
}
