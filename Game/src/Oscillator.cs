using Ixtarex.Engine;

namespace Game
{
    internal class Oscillator
    {
        public float Frequency { get; private set; }
        public Time Duration { get; private set; }
        float scaling = 0;

        /// <summary>
        /// Frequency and Duration are set only here, since their setters are private.
        /// </summary>
        public Oscillator(float frequency, Time duration)
        {
            Frequency = frequency;
            Duration = duration;
        }

        float amplitude;
        float time;

        /// <summary>
        /// The offset of the oscillation after the last Update: amplitude * sin(2 pi f t).
        /// </summary>
        public float Value { get; private set; }

        /// <summary>
        /// An oscillation of the given amplitude and frequency, started at phase milliseconds (a
        /// random start within the first second spreads shakes built at the same time).
        /// </summary>
        public Oscillator(float amplitude, float frequency, int phase)
        {
            this.amplitude = amplitude;
            Frequency = frequency;
            time = phase / 1000f;
        }

        /// <summary>
        /// Advances the oscillation by dt.
        /// </summary>
        public void Update(Time dt)
        {
            time += dt;
            Value = amplitude * (float)System.Math.Sin(2.0 * System.Math.PI * Frequency * time);
        }
    }
}
