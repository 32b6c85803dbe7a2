using System.Threading;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The ThreadInvoker of the game's main thread: the thread that creates it.
    /// </summary>
    public class MainThreadInvoker : ThreadInvoker
    {
        public MainThreadInvoker() : base(Thread.CurrentThread)
        {
        }
    }
}
