using Ixtarex.Engine.UI.Flash.Display;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
    /// <summary>
    /// A tween of a display object asked for in parts: how long it runs (seconds), what it calls at its
    /// end, and its tag (TweenMax's, to kill the tweens of a tag).
    /// </summary>
    public class TweenParams
    {
        public float Duration;

        public TweenDelegate OnComplete;

        public int Tag = TweenMax.NO_TAG;
    }

    public static class TweenParamsExtensions
    {
        /// <summary>
        /// The object runs the tween of those params (a TweenMax, started as it is made).
        /// </summary>
        public static TweenMax AnimateThis(this DisplayObject target, TweenParams parameters)
        {
            return new TweenMax(target, (int)(parameters.Duration * 1000), new { OnComplete = parameters.OnComplete }, false, parameters.Tag, null);
        }
    }
}
