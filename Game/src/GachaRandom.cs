using System;

namespace Game
{
    /// <summary>
    /// Random source backed by System.Random. Each Gaussian value uses the Box-Muller transform and
    /// draws two doubles, so the sequence advances twice per call.
    /// </summary>
    public class GachaRandom
    {
        /// <summary>
        /// Shared instance. Without a seed, System.Random seeds itself from the system tick count.
        /// </summary>
        public static readonly GachaRandom NonDeterministic = new GachaRandom();
        readonly System.Random random;

        public GachaRandom()
        {
            random = new System.Random();
        }

        /// <summary>
        /// With a seed, System.Random yields the same sequence on each run of the same framework.
        /// </summary>
        public GachaRandom(int seed)
        {
            random = new System.Random(seed);
        }

        ///<summary>
        /// Returns a random float value between 0.0f and 1.0f (0.0f inclusive)
        ///</summary>
        public float NextFloat { get { return (float)random.NextDouble(); } }

        ///<summary>
        /// Returns a random value between 0.0 and 1.0 (0.0 inclusive)
        ///</summary>
        public double NextDouble { get { return random.NextDouble(); } }

        /// <summary>
        /// Returns a random float value normally distributed with mean 0.0f and standard deviation 1.0f.
        /// </summary>
        public float NextGaussianFloat { get { return (float)(System.Math.Sqrt(-2 * System.Math.Log(random.NextDouble())) * System.Math.Cos(2 * Math.PI * random.NextDouble())); } }

        /// <summary>
        /// Returns a normally distributed value between 0 (inclusive) and 1 (inclusive).
        /// </summary>
        public float NextGaussian01 { get { return MathUtilities.Gaussian01((float)(System.Math.Sqrt(-2 * System.Math.Log(random.NextDouble())) * System.Math.Cos(2 * Math.PI * random.NextDouble())), 1); } }

        ///<summary>
        /// Returns a random bool value (true or false)
        ///</summary>
        public bool NextBool { get { return NextDouble < 0.5; } }

        ///<summary>
        /// Returns a random sign value (1 or -1)
        ///</summary>
        public int NextSign { get { return NextBool ? 1 : -1; } }
    }
}
