using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Random source backed by FastRandom. Battle values draw from it.
    /// </summary>
    public class GameRandom
    {
        /// <summary>
        /// Shared instance built without a seed.
        /// </summary>
        public static readonly GameRandom NonDeterministic = new GameRandom();
        readonly FastRandom random;

        public GameRandom()
        {
            random = new FastRandom();
        }

        /// <summary>
        /// The seed is passed straight to FastRandom.
        /// </summary>
        public GameRandom(int seed)
        {
            random = new FastRandom(seed);
        }

        public void Reinitialize(int seed)
        {
            random.Reinitialize(seed);
        }

        ///<summary>
        /// Returns a random integer from lowerBound (inclusive) to upperBound (exclusive)
        ///</summary>
        public int Next(int lowerBound, int upperBound)
        {
            return random.Next(lowerBound, upperBound);
        }

        ///<summary>
        /// Returns a random value between 0.0 and 1.0 (0.0 inclusive)
        ///</summary>
        public double NextDouble { get { return random.NextDouble(); } }

        ///<summary>
        /// Returns a random float value between 0.0f and 1.0f (0.0f inclusive)
        ///</summary>
        public float NextFloat { get { return (float) random.NextDouble(); } }

        /// <summary>
        /// Returns a random float value normally distributed with mean 0.0f and standard deviation 1.0f.
        /// </summary>
        public float NextGaussianFloat { get { return random.NextGaussian32(); } }

        /// <summary>
        /// Returns a normally distributed value between 0 (inclusive) and 1 (inclusive).
        /// </summary>
        public float NextGaussian01 { get { return MathUtilities.Gaussian01(random.NextGaussian32(), 1); } }

        ///<summary>
        /// Returns a random bool value (true or false)
        ///</summary>
        public bool NextBool { get { return this.NextDouble < 0.5; } }

        ///<summary>
        /// Returns a random sign value (1 or -1)
        ///</summary>
        public int NextSign { get { return NextBool ? 1 : -1; } }
    }
}
