/*
 * An interval timer driven by the engine's frames: the constructor registers it with FlashEngine,
 * whose calls to Update check the elapsed time and raise Tick. Start and Stop run the stopwatch,
 * which also gates Update, so a timer that was never started never ticks. Elapsed time is
 * wall-clock by default, or with UseGameTime it is the frames' summed game time.
 */
using System;
using System.Diagnostics;

namespace Ixtarex.Engine.UI.Flash.Display
{
    public class Timer
    {
        private Stopwatch sw;
        private float elapsedMilliseconds;
        /// <summary>
        /// In milliseconds; a value of 0 or less ticks on every Update while running.
        /// </summary>
        private long interval;

        /// <summary>
        /// Both clocks run side by side and Restart zeroes both, so switching modes only changes
        /// which one is compared.
        /// </summary>
        private bool useGameTime = false;

        private EventHandler tickHandler;

        public event EventHandler Tick
        {
            add
            {
                tickHandler += value;
            }

            remove
            {
                tickHandler -= value;
            }
        }

        public long Interval
        {
            set
            {
                interval = value;
            }
        }

        public bool UseGameTime
        {
            set
            {
                useGameTime = value;
            }
        }

        public long ElapsedMilliseconds
        {
            get { return useGameTime ? (long)elapsedMilliseconds : sw.ElapsedMilliseconds; }
        }

        public Timer(long intervalMS)
        {
            interval = intervalMS;
            sw = new Stopwatch();
            FlashEngine.Instance.RegisterTimer(this);
        }

        public void Start()
        {
            sw.Start();
        }

        public void Stop()
        {
            sw.Stop();
        }

        public void Restart()
        {
            // Stopwatch.Restart also starts the stopwatch, so Restart leaves the timer running
            // even after Stop.
            elapsedMilliseconds = 0f;
            sw.Restart();
        }

        internal void Update(Time deltaTime)
        {
            // Once a frame, while started: ticks each time the interval has gone by.
            if (!sw.IsRunning)
                return;
            elapsedMilliseconds += deltaTime.Seconds * 1000f;
            // There is at most one Tick per Update, and the overrun is dropped: in game time with
            // an interval of 100 and frames of 60 ms, the second update reaches 120, ticks, and
            // the extra 20 ms is lost.
            if (ElapsedMilliseconds >= interval)
            {
                // The restart comes before Tick is raised, so a handler that calls Stop or Restart
                // acts on the new period.
                Restart();
                tickHandler?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
