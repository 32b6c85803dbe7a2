namespace Ixtarex.Engine.UI.Animation
{
    /// <summary>
    /// Single shared ticker. The constructor is private, so Instance is the only way to get one.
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
        private TickEventHandler tick;
        public delegate void TickEventHandler(object sender, System.EventArgs e);
        public event TickEventHandler Tick
        {
            add { }
            remove { }
        }
        /// <summary>
        /// At the default 60 fps, one tick period is about 16.7 ms.
        /// </summary>
        private Ticker(double fps = 60)
        {
        }
        private void TickHandler(object sender, System.EventArgs e)
        {
        }
        public static Ixtarex.Engine.UI.Animation.Ticker Instance
        { get; }
        public long Dt
        { get; }
        public double Fps
        { set { } }
    }
}
