namespace Ixtarex.Engine.UI.Animation
{
    /// <summary>
    /// Animates fields or properties of target over duration on Ticker ticks, from start values to
    /// end values.
    /// </summary>
    public class Tween
    {
        public delegate void CompleteDelegate(object sender);
        public delegate void DelayedDelegate(object param = null);
        /// <summary>
        /// Uses the (t, b, c, d) form: elapsed time, start value, change, duration. A linear curve
        /// at t=0.5, b=10, c=20, d=1 gives 20.
        /// </summary>
        public delegate double EaseDelegate(double t, double b, double c, double d);
        private Ixtarex.Engine.UI.Animation.Ticker ticker;
        private object target;
        private float duration;
        private Ixtarex.Engine.UI.Animation.TweenProperties properties;
        /// <summary>
        /// targetPropertyInfos, interpolatorDelegates, from and to are parallel arrays with one
        /// slot per animated member.
        /// </summary>
        private Ixtarex.Util.FieldOrPropertyInfo[] targetPropertyInfos;
        private object parameters;
        private Ixtarex.Engine.UI.Animation.Tween.InterpolatorDelegate[] interpolatorDelegates;
        private Ixtarex.Engine.UI.Animation.Tween.EaseDelegate ease;
        private CompleteDelegate complete;
        private float startTime;
        private float endTime;
        private bool isRunning;
        private object[] from;
        private object[] to;
        private Ixtarex.Engine.UI.Animation.TweenCancellationToken cancellationToken;
        public event CompleteDelegate Complete
        {
            add { }
            remove { }
        }
        public Tween(object target, float duration, Ixtarex.Engine.UI.Animation.TweenProperties properties, object param = null, Ixtarex.Engine.UI.Animation.TweenCancellationToken cancellationToken = null)
        {
        }
        private void CancellationToken_CancellationEvent(object sender, System.EventArgs e)
        {
        }
        public void Kill(bool complete = false)
        {
        }
        private void SetFromTo()
        {
        }
        private void OnTick(object sender, System.EventArgs e)
        {
        }
        private void InterpolateValues(double timeRatio)
        {
        }
        /// <summary>
        /// One interpolator per supported member type. The index selects the matching from and to
        /// entries.
        /// </summary>
        private void IntegerInterpolator(int index, Ixtarex.Util.FieldOrPropertyInfo targetPropertyInfo, double ratio)
        {
        }
        private void FloatInterpolator(int index, Ixtarex.Util.FieldOrPropertyInfo targetPropertyInfo, double ratio)
        {
        }
        private void DoubleInterpolator(int index, Ixtarex.Util.FieldOrPropertyInfo targetPropertyInfo, double ratio)
        {
        }
        public object Target
        { get; }
        private delegate void InterpolatorDelegate(int index, Ixtarex.Util.FieldOrPropertyInfo targetPropertyInfo, double ratio);
    }
}
