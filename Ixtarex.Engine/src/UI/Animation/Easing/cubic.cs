namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the cubic family of easing curves.
    /// </summary>
    public class Cubic
    {
        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseIn(double t, double b, double c, double d)
        {
            t /= d;
            return c * t * t * t + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseOut(double t, double b, double c, double d)
        {
            t = t / d - 1;
            return c * (t * t * t + 1) + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseInOut(double t, double b, double c, double d)
        {
            t /= d / 2;
            if (t < 1)
                return c / 2 * t * t * t + b;
            t -= 2;
            return c / 2 * (t * t * t + 2) + b;
        }
    }
}
