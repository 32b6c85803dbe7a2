using Ixtarex.Engine.UI.Animation.Easing;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Values between two ends by the ratio of the way gone.
    /// </summary>
    public static class Interpolator
    {
        /// <summary>
        /// From start to end by the ratio of the time gone, the end once the time is up (a zero
        /// duration gives the end at once).
        /// </summary>
        public static float EaseLinear(float start, float end, float ratio)
        {
            return (float)Linear.EaseNone(float.IsNaN(ratio) ? 1 : Math.Clamp(ratio, 0, 1), start, end - start, 1);
        }
    }
}
