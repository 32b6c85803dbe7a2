/*
 * Starts work on a new foreground thread and returns at once, without waiting.
 */
using System.Threading;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public static class MoreThread
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Fork(System.Action work)
        {
            new Thread(() => work()).Start();
        }
    }
}
