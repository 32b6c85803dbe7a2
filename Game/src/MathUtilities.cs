using System;

namespace Game
{
    /// <summary>
    /// Maps of random samples used by the game's random sources.
    /// </summary>
    public static class MathUtilities
    {
        /// <summary>
        /// A normally distributed sample (mean 0, deviation sigma) brought into 0..1: three deviations either
        /// side of the mean span the range, and the rare samples beyond are clamped to its ends.
        /// </summary>
        public static float Gaussian01(float sample, float sigma)
        {
            return Math.Clamp(0.5f + sample / (6f * sigma), 0f, 1f);
        }
    }
}
