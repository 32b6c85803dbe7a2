/*
 * Position shake: three oscillators, one per axis with its own amplitude, frequency and random
 * start, give the Offset that CameraAnimatorComponent sums into TranslationalOffset. Update
 * advances all three while the duration lasts, then sets IsDone, after which Offset reads zero.
 */
using System;
using Ixtarex.Engine;
namespace Game
{
    class CameraShake : CameraAnimation
    {
        private Vector3 amplitude;
        private Vector3 frequency;
        private float duration;
        public Vector3 Amplitude
        {
            set
            {
                amplitude = value;
            }
        }
        public Vector3 Frequency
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

        public Quaternion LocalRotation
        {
            set
            {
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

        /// <summary>
        /// Elements 0, 1 and 2 drive X, Y and Z; null until Start, which Offset checks.
        /// </summary>
        private Oscillator[] oscillator;

        /// <summary>
        /// The position offset of the running shake (zero before Start and once done).
        /// </summary>
        public Vector3 Offset
        {
            get { return IsDone || oscillator == null ? Vector3.Zero : new Vector3(oscillator[0].Value, oscillator[1].Value, oscillator[2].Value); }
        }

        public override void Start()
        {
            base.Start();
            // randomize start position because of period
            oscillator = new Oscillator[3];
            // Each axis draws its own start from 0 to 999, so the three axes are out of step.
            oscillator[0] = new Oscillator(amplitude.X, frequency.X, new Random().Next(0, 1000));
            oscillator[1] = new Oscillator(amplitude.Y, frequency.Y, new Random().Next(0, 1000));
            oscillator[2] = new Oscillator(amplitude.Z, frequency.Z, new Random().Next(0, 1000));
        }
        public override void Update(Time dt)
        {
            base.Update(dt);

            // Same countdown as the rotation shakes: a duration of zero or less marks the shake
            // done on the first Update without moving it.
            if (duration > 0.0f)
            {
                duration -= dt;
                oscillator[0].Update(dt);
                oscillator[1].Update(dt);
                oscillator[2].Update(dt);
            }
            else
            {
                if (randomizeAmplitude)
                {
                    // Amplitudes below 1, frequencies below 7 and a duration of 5 are stored for a
                    // later Start; this run still ends.
                    Amplitude = new Vector3((float)(new Random().NextDouble()), (float)(new Random().NextDouble()), (float)(new Random().NextDouble()));
                    Frequency = new Vector3((float)(new Random().NextDouble()) * 7, (float)(new Random().NextDouble()) * 7, (float)(new Random().NextDouble()) * 7);
                    Duration = 5;
                }
                IsDone = true;
            }
        }
    }
}
