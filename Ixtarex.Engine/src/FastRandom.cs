using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The engine's random source: a seeded xorshift generator (same seed, same sequence on every
    /// platform, unlike System.Random), so the server and the clients of a battle draw the same values.
    /// </summary>
    public class FastRandom
    {
        const double IntToDouble = 1.0 / ((double)int.MaxValue + 1.0);
        const uint Y = 842502087, Z = 3579807591, W = 273326509;

        uint x, y, z, w;
        bool hasSpareGaussian;
        float spareGaussian;

        /// <summary>
        /// A generator seeded from the clock.
        /// </summary>
        public FastRandom() : this(Environment.TickCount)
        {
        }

        public FastRandom(int seed)
        {
            Reinitialize(seed);
        }

        /// <summary>
        /// Starts the sequence of that seed again.
        /// </summary>
        public void Reinitialize(int seed)
        {
            x = (uint)seed;
            y = Y;
            z = Z;
            w = W;
            hasSpareGaussian = false;
        }

        uint NextUInt()
        {
            uint t = x ^ (x << 11);
            x = y; y = z; z = w;
            return w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
        }

        /// <summary>
        /// A value in [0, int.MaxValue).
        /// </summary>
        public int Next()
        {
            uint r;
            do
                r = NextUInt() & 0x7FFFFFFF;
            while (r == 0x7FFFFFFF);
            return (int)r;
        }

        /// <summary>
        /// A value in [0, upperBound).
        /// </summary>
        public int Next(int upperBound)
        {
            if (upperBound < 0)
                throw new ArgumentOutOfRangeException("upperBound", upperBound, "upperBound must be >= 0");
            return (int)(IntToDouble * (int)(0x7FFFFFFF & NextUInt()) * upperBound);
        }

        /// <summary>
        /// A value in [lowerBound, upperBound).
        /// </summary>
        public int Next(int lowerBound, int upperBound)
        {
            if (lowerBound > upperBound)
                throw new ArgumentOutOfRangeException("upperBound", upperBound, "upperBound must be >= lowerBound");
            long range = (long)upperBound - lowerBound;
            return lowerBound + (int)(IntToDouble * (int)(0x7FFFFFFF & NextUInt()) * range);
        }

        /// <summary>
        /// A value in [0, 1).
        /// </summary>
        public double NextDouble()
        {
            return IntToDouble * (int)(0x7FFFFFFF & NextUInt());
        }

        /// <summary>
        /// A value in [0, 1).
        /// </summary>
        public float NextFloat()
        {
            return (float)NextDouble();
        }

        public bool NextBool()
        {
            return (NextUInt() & 0x80000000) != 0;
        }

        /// <summary>
        /// A normally distributed value (mean 0, standard deviation 1), by the polar method.
        /// </summary>
        public float NextGaussian32()
        {
            if (hasSpareGaussian)
            {
                hasSpareGaussian = false;
                return spareGaussian;
            }
            double u, v, s;
            do
            {
                u = NextDouble() * 2.0 - 1.0;
                v = NextDouble() * 2.0 - 1.0;
                s = u * u + v * v;
            }
            while (s >= 1.0 || s == 0.0);
            double m = System.Math.Sqrt(-2.0 * System.Math.Log(s) / s);
            spareGaussian = (float)(v * m);
            hasSpareGaussian = true;
            return (float)(u * m);
        }
    }
}
