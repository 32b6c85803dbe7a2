using System.Runtime.CompilerServices;
using System.Threading;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The delayed tasks that links schedule, by the sender that scheduled them, so that a link
    /// that stops can stop the ones it left pending.
    /// </summary>
    public static class ClientManager
    {
        private static readonly ConditionalWeakTable<object, CancellationTokenSource> tasks = new ConditionalWeakTable<object, CancellationTokenSource>();

        /// <summary>
        /// The token that the sender's tasks check before they run; StopAllTasksForSender cancels it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CancellationToken GetTaskToken(object sender)
        {
            lock (tasks)
                return tasks.GetValue(sender, s => new CancellationTokenSource()).Token;
        }

        /// <summary>
        /// The tasks the sender scheduled and that have not run yet don't run; tasks it schedules
        /// later run again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopAllTasksForSender(object sender)
        {
            CancellationTokenSource source;
            lock (tasks)
            {
                if (!tasks.TryGetValue(sender, out source))
                    return;
                tasks.Remove(sender);
            }
            source.Cancel();
        }
    }
}
