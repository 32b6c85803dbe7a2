namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the back family of easing curves.
    /// </summary>
    public class Back
    {
        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseIn(double t, double b, double c, double d)
        {
            double s = 1.70158;
            t /= d;
            return c * t * t * ((s + 1) * t - s) + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseOut(double t, double b, double c, double d)
        {
            double s = 1.70158;
            t = t / d - 1;
            return c * (t * t * ((s + 1) * t + s) + 1) + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseInOut(double t, double b, double c, double d)
        {
            double s = 1.70158 * 1.525;
            t /= d / 2;
            if (t < 1)
                return c / 2 * (t * t * ((s + 1) * t - s)) + b;
            t -= 2;
            return c / 2 * (t * t * ((s + 1) * t + s) + 2) + b;
        }
    }
}
