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
            this.vars = vars;
        }
        public TweenProperties(object vars, float delay)
            : this(vars)
        {
            this.delay = delay;
        }
        public TweenProperties(object vars, float delay, Ixtarex.Engine.UI.Animation.Tween.EaseDelegate ease)
            : this(vars, delay)
        {
            this.ease = ease;
        }
        /// <summary>
        /// The end values: each field or property of this object names the member of the target
        /// that goes to its value.
        /// </summary>
        public object Vars
        { get { return this.vars; } set { this.vars = value; } }
        /// <summary>
        /// Seconds before the tween starts.
        /// </summary>
        public float Delay
        { get { return this.delay; } set { this.delay = value; } }
        public Ixtarex.Engine.UI.Animation.Tween.EaseDelegate Ease
        { get { return this.ease; } set { this.ease = value; } }
        /// <summary>
        /// Internal, so only this assembly can set it.
        /// </summary>
        internal bool ImmediateRender
        { get { return this.immediateRender; } set { this.immediateRender = value; } }
    }
}
