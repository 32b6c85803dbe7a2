namespace Ixtarex.Util
{
    /// <summary>
    /// Interpolations over plain values.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// The value a fraction f of the way from a to b: Lerp(10, 20, 0.25f) gives 12.5.
        /// </summary>
        public static float Lerp(float a, float b, float f)
        {
            return a + (b - a) * f;
        }

        /// <summary>
        /// The bilinear blend of the four corners of a square: a and b along x at the near edge
        /// (mz 0), c and d along x at the far edge (mz 1).
        /// </summary>
        public static float SquareLerp(float a, float b, float c, float d, float mx, float mz)
        {
            return Lerp(Lerp(a, b, mx), Lerp(c, d, mx), mz);
        }
    }
}
