namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Container for the sine family of easing curves.
    /// </summary>
    public class Sine
    {
        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseIn(double t, double b, double c, double d)
        {
            return -c * System.Math.Cos(t / d * (System.Math.PI / 2)) + c + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseOut(double t, double b, double c, double d)
        {
            return c * System.Math.Sin(t / d * (System.Math.PI / 2)) + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseInOut(double t, double b, double c, double d)
        {
            return -c / 2 * (System.Math.Cos(System.Math.PI * t / d) - 1) + b;
        }
    }
}
