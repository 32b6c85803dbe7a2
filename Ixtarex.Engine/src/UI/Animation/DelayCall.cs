namespace Ixtarex.Engine.UI.Animation
{
    /// <summary>
    /// Calls back once, after a delay, on the ticker's time.
    /// </summary>
    public static class DelayCall
    {
        /// <summary>
        /// A tween of nothing that completes delay seconds from now and then calls callback; kill
        /// the tween to cancel the call.
        /// </summary>
        public static Ixtarex.Engine.UI.Animation.Tween mt(Ixtarex.Engine.UI.Animation.Tween.DelayedDelegate callback, float delay)
        {
            Ixtarex.Engine.UI.Animation.Tween tween = new Ixtarex.Engine.UI.Animation.Tween(null, 0, new Ixtarex.Engine.UI.Animation.TweenProperties(null, delay));
            tween.Complete += (sender) => callback();
            return tween;
        }
    }
}
