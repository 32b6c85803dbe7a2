namespace Ixtarex.Util
{
    public class FrameRegulator
    {
        private float deltaTime;
        private int targetFps;
        private int targetFrames;
        private float targetTime;

        public float DeltaTime { set => deltaTime = value; }
        /// <summary>
        /// Truncates the value, so 59.9 becomes 59.
        /// </summary>
        public float FrameRate { set => targetFps = (int)value; }
        public int MaxFramesPerUpdate { set => targetFrames = value; }
        public int TotalFrames { get; private set; }
        public float TotalTime { get; private set; }

        /// <summary>
        /// Clears the counters only; the configured rate and limits stay.
        /// </summary>
        public void Reset()
        {
            TotalFrames = 0;
            TotalTime = 0;
        }
    }
}
