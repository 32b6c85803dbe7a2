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
}
