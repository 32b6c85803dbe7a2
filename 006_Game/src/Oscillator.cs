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
    }
}
