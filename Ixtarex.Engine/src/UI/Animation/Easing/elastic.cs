/*
 * Elastic easing in the Tween.EaseDelegate form (elapsed t, start b, change c, duration d). It
 * multiplies a sine wave by a power of two that grows or decays, so the value overshoots and rings
 * around the end or the start. The exact end times return b or b + c directly, without the
 * formula.
 */
namespace Ixtarex.Engine.UI.Animation.Easing
{
    public class Elastic
    {
        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseIn(double t, double b, double c, double d)
        {
            if (t == 0)
                return b;
            t /= d;
            if (t == 1)
                return b + c;
            // The period is 0.3 of the duration; s is a quarter period, which shifts the sine so
            // that it is zero at the end ratio.
            double p = d * 0.3;
            double s = p / 4;
            t -= 1;
            // At t = 0.5, d = 1 the exponent is 2^-5 and the sine argument works out to 5π/6,
            // whose sine is 0.5; with c = 1 the result is −(1/32 · 0.5) ≈ −0.016, a dip just below
            // the start.
            return -(c * System.Math.Pow(2, 10 * t) * System.Math.Sin((t * d - s) * (2 * System.Math.PI) / p)) + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseOut(double t, double b, double c, double d)
        {
            if (t == 0)
                return b;
            t /= d;
            if (t == 1)
                return b + c;
            double p = d * 0.3;
            double s = p / 4;
            // The mirror of EaseIn: at t = 0.5, d = 1, b = 0, c = 1 it gives 1/32 · 0.5 + 1 =
            // 1.015625, an overshoot past the end.
            return c * System.Math.Pow(2, -10 * t) * System.Math.Sin((t * d - s) * (2 * System.Math.PI) / p) + c + b;
        }

        /// <summary>
        /// Tween.EaseDelegate form: elapsed time, start value, change, duration.
        /// </summary>
        public static double EaseInOut(double t, double b, double c, double d)
        {
            if (t == 0)
                return b;
            // t now runs from 0 to 2, so the half-point 1 separates the easing-in half from the
            // easing-out half.
            t /= d / 2;
            if (t == 2)
                return b + c;
            // A 1.5 times longer period than the single-sided forms.
            double p = d * (0.3 * 1.5);
            double s = p / 4;
            t -= 1;
            if (t < 0)
                return -0.5 * (c * System.Math.Pow(2, 10 * t) * System.Math.Sin((t * d - s) * (2 * System.Math.PI) / p)) + b;
            return c * System.Math.Pow(2, -10 * t) * System.Math.Sin((t * d - s) * (2 * System.Math.PI) / p) * 0.5 + c + b;
        }
    }
}
