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
        /// Adds DeltaTime to TotalTime and returns how many frames at FrameRate fell due since the
        /// last update, at most MaxFramesPerUpdate; frames held back by that limit come on later
        /// updates.
        /// </summary>
        public int Update()
        {
            TotalTime += deltaTime;
            targetTime = TotalTime * targetFps;

            var frames = System.Math.Min((int)targetTime - TotalFrames, targetFrames);

            TotalFrames += frames;

            return frames;
        }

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
