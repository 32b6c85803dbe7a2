using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Work put off to the application's main loop, from any thread: it runs at the start of the
    /// next frame, before the worlds update. Work queued by queued work runs at once.
    /// </summary>
    public static class LateUpdateQueue
    {
        [ThreadStatic]
        private static int running;

        public static void EnqueueSafe(Action work)
        {
            if (running > 0)
            {
                work();
                return;
            }
            MainThread.Instance.Invoke(() =>
            {
                running++;
                try
                {
                    work();
                }
                finally
                {
                    running--;
                }
            });
        }
    }
}
