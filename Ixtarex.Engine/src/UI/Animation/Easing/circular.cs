namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the circular family of easing curves.
    /// </summary>
    public class Circular
    {
        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseIn(double t, double b, double c, double d)
        {
            t /= d;
            return -c * (System.Math.Sqrt(1 - t * t) - 1) + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseOut(double t, double b, double c, double d)
        {
            t = t / d - 1;
            return c * System.Math.Sqrt(1 - t * t) + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseInOut(double t, double b, double c, double d)
        {
            t /= d / 2;
            if (t < 1)
                return -c / 2 * (System.Math.Sqrt(1 - t * t) - 1) + b;
            t -= 2;
            return c / 2 * (System.Math.Sqrt(1 - t * t) + 1) + b;
        }
    }
}
