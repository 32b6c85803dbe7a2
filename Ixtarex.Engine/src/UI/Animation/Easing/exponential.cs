namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the exponential family of easing curves.
    /// </summary>
    public class Exponential
    {
        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseIn(double t, double b, double c, double d)
        {
            return t == 0 ? b : c * System.Math.Pow(2, 10 * (t / d - 1)) + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseOut(double t, double b, double c, double d)
        {
            return t == d ? b + c : c * (-System.Math.Pow(2, -10 * t / d) + 1) + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseInOut(double t, double b, double c, double d)
        {
            if (t == 0)
                return b;
            if (t == d)
                return b + c;
            t /= d / 2;
            if (t < 1)
                return c / 2 * System.Math.Pow(2, 10 * (t - 1)) + b;
            return c / 2 * (-System.Math.Pow(2, -10 * (t - 1)) + 2) + b;
        }
    }
}
