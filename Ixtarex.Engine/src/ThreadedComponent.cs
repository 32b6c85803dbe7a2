using System;
using System.Threading.Tasks;
using Ixtarex.Util;

namespace Ixtarex.Engine.Mandragore
{
    /// <summary>
    /// A component's process, run beside the main loop: the component's shared task, waited on
    /// until it completes or the component stops it.
    /// </summary>
    public class ThreadedComponent
    {
        private readonly Component component;
        private readonly SharedTask process;

        public ThreadedComponent(Component component, SharedTask process)
        {
            this.component = component;
            this.process = process;
        }

        /// <summary>
        /// Waits, beside the main loop, for the process's current run to complete (a process not
        /// started completes at once); a failure is logged.
        /// </summary>
        public Task RunningToCompletion()
        {
            return Task.Run(async () =>
            {
                try
                {
                    if (process != null)
                        await process.TaskFunc(() => Task.CompletedTask);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    Ixtarex.Log.Error(component + ": its process failed", exception: e);
                }
            });
        }

        /// <summary>
        /// Stops the process (its task is cancelled); with publishKillStatement the stop is told
        /// in the log as the component's kill.
        /// </summary>
        public void StopComponent(bool publishKillStatement)
        {
            process?.Cancel();
            if (publishKillStatement)
                Ixtarex.Log.Info(component + " was killed");
        }
    }
}
