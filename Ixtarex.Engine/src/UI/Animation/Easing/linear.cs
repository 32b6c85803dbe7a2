namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the linear easing curve.
    /// </summary>
    public class Linear
    {
        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseNone(double t, double b, double c, double d)
        {
            return c * t / d + b;
        }
    }
}
