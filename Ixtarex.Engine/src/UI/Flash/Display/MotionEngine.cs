namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// The motion of a sprite: the timelines of the clips it holds, itself included, which it pauses
    /// and resumes together.
    /// </summary>
    public class MotionEngine
    {
        private readonly DisplayObject owner;

        public MotionEngine(DisplayObject owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Paused, every clip stops where it is; unpaused, each plays on from there.
        /// </summary>
        public void SetPaused(bool paused)
        {
            SetPaused(owner, paused);
        }

        private static void SetPaused(DisplayObject displayObject, bool paused)
        {
            MovieClip clip = displayObject as MovieClip;
            if (clip != null)
            {
                if (paused)
                    clip.Stop();
                else
                    clip.Resume();
            }
            DisplayObjectContainer container = displayObject as DisplayObjectContainer;
            if (container != null)
            {
                foreach (DisplayObject child in container.Children)
                    SetPaused(child, paused);
            }
        }
    }
}
