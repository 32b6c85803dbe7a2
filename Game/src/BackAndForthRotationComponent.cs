/*
 * Each frame, turns its object about the up axis by MinRotation plus MaxRotation, multiplying that
 * onto the local rotation, while a timer runs up or down between two bounds. The timer climbs by
 * the frame's delta until it passes the current delay. A new delay is then drawn, and the timer
 * falls until it drops below minus that delay. Setting Space or Interpolation sets the direction
 * back to rising and the world rotation to identity, but leaves the timer where it is.
 */
using Ixtarex.Engine;
using System;

namespace Game
{
    class BackAndForthRotationComponent : Component
    {
        public enum SpaceMode
        {
            Local,
            World
        }

        public enum InterpolationMode
        {
            Linear,
            Smooth,
            FastStart,
            FastEnd
        }

        SpaceMode       space;
        InterpolationMode   interpolation;

        float minDelay;
        float maxDelay;

        float currentDelay;

        float currentTime;

        bool flip;

        public SpaceMode Space {
            set { space = value; flip = false; GameObject.WorldRotation = Quaternion.Identity; }
        }
        
        public InterpolationMode Interpolation {
            set { interpolation = value; flip = false; GameObject.WorldRotation = Quaternion.Identity; }
        }

        public float MinDelay { set { minDelay = value; } }
        public float MaxDelay { set { maxDelay = value; } }

        public Angle MinRotation { get; set; }
        public Angle MaxRotation { get; set; }

        public Vector3 Axis { get; set; }
        
        public override void OnStart()
        {
            base.OnStart();

            // Draws a delay uniformly in [minDelay, maxDelay): with 1 and 3 and a draw of 0.5 it
            // is 2, so MinDelay and MaxDelay only count when set before start.
            currentDelay = (float)new Random().NextDouble() * (maxDelay - minDelay) + minDelay;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            
            Angle rotation;

            if (flip)
                currentTime -= World.DeltaTime;
            else
                currentTime += World.DeltaTime;

            if(space == SpaceMode.Local)
                rotation = MinRotation + MaxRotation;
            else
                rotation = MinRotation + MaxRotation;

            Quaternion quat = Quaternion.FromAngleAxis(rotation, Vector3.Up);

            GameObject.LocalRotation = GameObject.LocalRotation * quat;

            if (flip)
            {
                if (currentTime < -currentDelay)
                {
                    flip = false;
                }
            }
            else
            {
                if (currentTime > currentDelay)
                {
                    // The delay drawn here bounds both the fall that follows and the next rise;
                    // with a new delay of 1.5 the timer falls until it is below -1.5.
                    currentDelay = (float)new Random().NextDouble() * (maxDelay - minDelay) + minDelay;
                    flip = true;
                }
            }
        }
    }
}
