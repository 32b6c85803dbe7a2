namespace UserInterface.Utilities
{
    /// <summary>
    /// The number helpers of the screens' animations: a random value in a range and the distance
    /// between two points.
    /// </summary>
    public static class MathUtil
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// A random value from min to max.
        /// </summary>
        public static float Random(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        public static float PointDistanceFromPoint(Ixtarex.Engine.UI.Flash.Geom.Point a, Ixtarex.Engine.UI.Flash.Geom.Point b)
        {
            return System.MathF.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }
    }

    /// <summary>
    /// The curves of the screens' animations.
    /// </summary>
    public static class DataUtils
    {
        /// <summary>
        /// The step of a sine wave of that many periods at a progress from 0 to 1: its sine.
        /// </summary>
        public static float SinPeriodStep(float periods, float progress)
        {
            return System.MathF.Sin(progress * periods * 2f * System.MathF.PI);
        }

        public static float Pow(float value, int power)
        {
            return System.MathF.Pow(value, power);
        }
    }
}
