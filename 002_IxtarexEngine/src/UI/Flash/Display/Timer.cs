using System;
using System.Diagnostics;

namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// This is the engine's own Timer in the Display namespace, not the System.Timers or
    /// System.Threading type.
    /// </summary>
    public class Timer
    {
        private Stopwatch sw;
        private float elapsedMilliseconds;
        private long interval;

        private bool useGameTime = false;

        private EventHandler tickHandler;

        public event EventHandler Tick
        {
            add
            {
            }

            remove
            {
            }
        }

        public long Interval
        {
            set
            {
            }
        }

        public bool UseGameTime
        {
            set
            {
            }
        }

        public long ElapsedMilliseconds
        {
            get;
        }

        /// <summary>
        /// The interval is given in milliseconds.
        /// </summary>
        public Timer(long intervalMS)
        {
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Restart()
        {
        }

        /// <summary>
        /// Internal, so only engine code can feed it the per-frame delta.
        /// </summary>
        internal void Update(Time deltaTime)
        {
        }
    }
}
