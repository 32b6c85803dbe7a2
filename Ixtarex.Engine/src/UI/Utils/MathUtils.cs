namespace Ixtarex.Engine.UI.Utils
{
    /// <summary>
    /// Float comparisons of the UI, in pixels, and flag tests.
    /// </summary>
    public static class MathUtils
    {
        /// <summary>
        /// Half a pixel: the least step a list's value takes, so a value stepping to its target
        /// always comes within it.
        /// </summary>
        public const float Tolerance = 0.5f;

        public static bool AlmostEqual(float a, float b)
        {
            return System.Math.Abs(a - b) <= Tolerance;
        }

        public static bool AlmostDifferent(float a, float b)
        {
            return !AlmostEqual(a, b);
        }

        /// <summary>
        /// Whether the value is a power of two (a single flag: 1, 2, 4...).
        /// </summary>
        public static bool PowerOfTwo(int value)
        {
            return value > 0 && (value & (value - 1)) == 0;
        }
    }
}
