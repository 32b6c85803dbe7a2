namespace Ixtarex.Engine.UI.Animation
{
    /// <summary>
    /// Single shared ticker (Instance); a tween set may run a ticker of its own at another interval.
    /// </summary>
    public class Ticker
    {
        private static Ixtarex.Engine.UI.Animation.Ticker instance;
        /// <summary>
        /// The stopwatch is static, so all timing shares one clock.
        /// </summary>
        private static System.Diagnostics.Stopwatch stopwatch;
        private Ixtarex.Engine.UI.Flash.Display.Timer timer;
        private long previousTime;
        private double fps;
        private int repeatCount;
        private int tickCount;
        private TickEventHandler tick;
        public delegate void TickEventHandler(object sender, System.EventArgs e);
        public event TickEventHandler Tick
        {
            add { this.tick += value; }
            remove { this.tick -= value; }
        }
        /// <summary>
        /// At the default 60 fps, one tick period is about 16.7 ms.
        /// </summary>
        private Ticker(double fps = 60)
        {
            if (stopwatch == null)
            {
                stopwatch = System.Diagnostics.Stopwatch.StartNew();
            }
            // The timer counts the game's frames, so the ticks follow the frames of the movies.
            this.timer = new Ixtarex.Engine.UI.Flash.Display.Timer(0);
            this.timer.UseGameTime = true;
            this.timer.Tick += this.TickHandler;
            this.Fps = fps;
            this.previousTime = stopwatch.ElapsedMilliseconds;
            this.timer.Start();
        }
        /// <summary>
        /// A ticker of its own, ticking every interval seconds; repeatCount 0 ticks until the end,
        /// else it stops after that many ticks. Without autoStart it waits for Start.
        /// </summary>
        public Ticker(float interval, int repeatCount, bool autoStart)
            : this(1.0 / interval)
        {
            this.repeatCount = repeatCount;
            if (!autoStart)
            {
                this.timer.Stop();
            }
        }
        public void Start()
        {
            this.timer.Start();
        }
        private void TickHandler(object sender, System.EventArgs e)
        {
            long now = stopwatch.ElapsedMilliseconds;
            this.Dt = now - this.previousTime;
            this.previousTime = now;
            this.tick?.Invoke(this, System.EventArgs.Empty);
            if (this.repeatCount > 0 && ++this.tickCount >= this.repeatCount)
            {
                this.timer.Stop();
            }
        }
        public static Ixtarex.Engine.UI.Animation.Ticker Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Ixtarex.Engine.UI.Animation.Ticker();
                }
                return instance;
            }
        }
        /// <summary>
        /// Milliseconds between the last two ticks.
        /// </summary>
        public long Dt
        { get; private set; }
        public double Fps
        {
            set
            {
                this.fps = value;
                this.timer.Interval = (long)(1000.0 / value);
            }
        }
    }
}
