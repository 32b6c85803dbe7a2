using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Float helpers of the engine. System.Math stays the source of the trigonometry.
    /// </summary>
    public static class Math
    {
        /// <summary>
        /// The tolerance Approximately allows between two values.
        /// </summary>
        public const float Epsilon = 1e-5f;

        /// <summary>
        /// value limited to [min, max]: Clamp(1.2, -1, 1) gives 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        /// <summary>
        /// True when a and b differ by at most Epsilon.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Approximately(float a, float b)
        {
            return System.Math.Abs(a - b) <= Epsilon;
        }

        /// <summary>
        /// Maps value from [fromMin, fromMax] onto [toMin, toMax]: 5 in [0, 10] onto [0, 100] gives
        /// 50. With clamp the result stays inside [toMin, toMax]; without it values outside the
        /// source range extrapolate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float MapValue(float value, float fromMin, float fromMax, float toMin, float toMax, bool clamp)
        {
            var t = (value - fromMin) / (fromMax - fromMin);
            if (clamp)
                t = Clamp(t, 0f, 1f);
            return toMin + (toMax - toMin) * t;
        }

        /// <summary>
        /// An angle in degrees brought into [-180, 180): 270 gives -90, -190 gives 170.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float ClampAngle(float degrees)
        {
            var a = (degrees + 180f) % 360f;
            if (a < 0f)
                a += 360f;
            return a - 180f;
        }

        /// <summary>
        /// The smallest whole number not below the value: Ceiling(2.1) gives 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Ceiling(double value)
        {
            return System.Math.Ceiling(value);
        }

        /// <summary>
        /// The logarithm of the value in the base: Log(8, 2) gives 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Log(double value, double newBase)
        {
            return System.Math.Log(value, newBase);
        }

        /// <summary>
        /// The smaller of two numbers of one type: Min(3, 8) gives 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Min<T>(T a, T b) where T : System.Numerics.INumber<T>
        {
            return T.Min(a, b);
        }

        /// <summary>
        /// The larger of two numbers of one type: Max(3, 8) gives 8.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Max<T>(T a, T b) where T : System.Numerics.INumber<T>
        {
            return T.Max(a, b);
        }

        /// <summary>
        /// The size of a number without its sign: Abs(-11) gives 11.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Abs<T>(T value) where T : System.Numerics.INumber<T>
        {
            return T.Abs(value);
        }

        /// <summary>
        /// The largest whole number not above the value: Floor(2.65) gives 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Floor(double value)
        {
            return System.Math.Floor(value);
        }

        /// <summary>
        /// e raised to the power: Exp(0) gives 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Exp(double power)
        {
            return System.Math.Exp(power);
        }

        /// <summary>
        /// x raised to the power y: Pow(0.5, 2) gives 0.25.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Pow(double x, double y)
        {
            return System.Math.Pow(x, y);
        }
    }
}
