namespace Ixtarex.Engine.UI.Animation
{
    public class TweenProperties
    {
        private object vars;
        private float delay;
        private bool immediateRender;
        private Ixtarex.Engine.UI.Animation.Tween.EaseDelegate ease;
        /// <summary>
        /// vars comes first, then an optional delay, then an optional ease.
        /// </summary>
        public TweenProperties(object vars)
        {
        }
        public TweenProperties(object vars, float delay)
        {
        }
        public TweenProperties(object vars, float delay, Ixtarex.Engine.UI.Animation.Tween.EaseDelegate ease)
        {
        }
        public object Vars
        { set { } }
        public float Delay
        { set { } }
        public Ixtarex.Engine.UI.Animation.Tween.EaseDelegate Ease
        { set { } }
        /// <summary>
        /// Internal, so only this assembly can set it.
        /// </summary>
        internal bool ImmediateRender
        { set { } }
    }
}
