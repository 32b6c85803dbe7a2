/*
 * Yaw-pitch shake: one oscillator gives an angle that CameraAnimatorComponent applies about both
 * the up and the right axis, so yaw and pitch move together by the same amount.
 */
using System;
using Ixtarex.Engine;
namespace Game
{
    class CameraYawPitchShake : CameraAnimation
    {
        private float amplitude;
        private float frequency;
        private float duration;
        public float Amplitude
        {
            set
            {
                // Stored whole, unlike the roll shake, which halves its amplitude.
                amplitude = value;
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

            // Duration counts down by dt; the oscillator only advances while it is above zero, and
            // the call after it runs out sets IsDone, making Value zero.
            if (duration > 0.0f)
            {
                duration -= dt;
                oscillator.Update(dt);
            }
            else
            {
                if (randomizeAmplitude)
                {
                    // Amplitude below 1 and frequency below 14 are kept for a later Start.
                    Amplitude = (float)(new Random().NextDouble());
                    Frequency = (float)(new Random().NextDouble()) * 14;
                    Duration = 5;
                }
                IsDone = true;
            }
        }
    }
}
