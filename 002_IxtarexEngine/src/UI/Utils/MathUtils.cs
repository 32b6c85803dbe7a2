namespace Ixtarex.Engine.UI.Utils
{
    /// <summary>
    /// Float comparisons of the UI, in pixels.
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
    }
}
