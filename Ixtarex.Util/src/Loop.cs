using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
    /// <summary>
    /// The loop an async method runs on.
    /// </summary>
    public static class Loop
    {
        /// <summary>
        /// Awaited, hands the loop back to what is waiting: the caller goes on in a later turn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static YieldAwaitable InterruptForYieldExecution()
        {
            return Task.Yield();
        }
    }
}
