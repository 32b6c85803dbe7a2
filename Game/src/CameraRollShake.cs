/*
 * Roll shake: one oscillator, seeded with a random start, gives the angle that
 * CameraAnimatorComponent turns about the front axis, for as long as the duration lasts.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    class CameraRollShake : CameraAnimation
    {
        private float amplitude;
        private float frequency;
        private float duration;
        public float Amplitude
        {
            set
            {
                // Stores half the given value, so an amplitude of 0.8 drives the oscillator at
                // 0.4; the yaw-pitch shake keeps its value whole.
                amplitude = value * 0.5f;
            }
        }
        public float Frequency
        {
            set
            {
                frequency = value;
            }
        }
        public float Duration
        {
            set
            {
                duration = value;
            }
        }
        private bool randomizeAmplitude;
        public bool RandomizeAmplitude
        {
            set
            {
                randomizeAmplitude = value;
            }
        }

        private Oscillator oscillator;

        /// <summary>
        /// The angle of the running shake, in radians (zero before Start and once done).
        /// </summary>
        public float Value
        {
            get { return IsDone || oscillator == null ? 0.0f : oscillator.Value; }
        }

        public override void Start()
        {
            base.Start();
            // randomize start position because of period
            oscillator = new Oscillator(amplitude, frequency, new Random().Next(0, 1000));
        }
        public override void Update(Time dt)
        {
            base.Update(dt);

            // Each Update spends dt from the remaining duration: 0.5 with dt 0.2 advances the
            // oscillator three times, and the fourth call sets IsDone; a duration of zero ends at
            // once.
            if (duration > 0.0f)
            {
                duration -= dt;
                oscillator.Update(dt);
            }
            else
            {
                if (randomizeAmplitude)
                {
                    // New values land only in the fields; they reach the oscillator only if Start
                    // runs again.
                    Amplitude = (float)(new Random().NextDouble());
                    Frequency = (float)(new Random().NextDouble()) * 14;
                    Duration = 5;
                }
                IsDone = true;
            }
        }
    }
}
