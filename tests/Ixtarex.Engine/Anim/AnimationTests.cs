/*
 * Runs an animation component and an animator in the shared engine world. A looping track drives
 * the test Gauge's Level by name, scaling a linear 0..1 curve into 0..10. The level should
 * therefore climb, wrap back after each second and sit near ten times the fractional part of the
 * played time. An event raised on an animator reaches its handlers only at the animator's next
 * frame.
 */
using System.Collections.Generic;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class AnimationTests
    {
        readonly EngineFixture fixture;

        public AnimationTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A component of the tests whose level an animation track drives.
        /// </summary>
        public class Gauge : Component
        {
            /// <summary>
            /// Written by the animation track as frames run; the test reads it back after every
            /// frame.
            /// </summary>
            public float Level { get; set; }
        }

        [Fact]
        public void ACurveDrivesAPropertyOverTheFramesAndLoopsAndAnAnimatorEventReachesItsHandlers()
        {
            var curve = new Curve();
            curve.Add(new Vector2(0f, 0f), CurveInterpolation.Linear);
            curve.Add(new Vector2(1f, 1f), CurveInterpolation.Linear);
            var animation = new AnimationComponent
            {
                TimeSpeed = 1f,
                Tracks = new List<AnimationTrack> { new AnimationTrack { PropertyName = "Level", Curve = curve, Loop = true, Values = new Range<float>(0f, 10f) } }
            };
            var gauge = new Gauge();
            var animated = new GameObject("Animated", animation, gauge) { Parent = fixture.World.LevelComponents };
            // The objects get a frame in the world before Start is called.
            fixture.RunFrames(1);
            animation.Start();

            // The level follows the curve scaled into 0..10, and starts again after a second.
            float played = 0f, previous = -1f;
            bool wrapped = false;
            // The loop stops after 1.5 s of world time, halfway into the second pass, or after
            // 1000 frames.
            for (int frame = 0; frame < 1000 && played < 1.5f; frame++)
            {
                fixture.RunFrames(1);
                played += fixture.World.DeltaTime.Seconds;
                // A drop below the previous frame's level shows the loop has started again.
                wrapped |= gauge.Level < previous;
                previous = gauge.Level;
            }
            Assert.True(wrapped);
            // For example, after 1.52 s played the level should be about 10 × 0.52 = 5.2, within
            // 0.05.
            Assert.Equal(10f * (played % 1f), gauge.Level, 0.05f);

            // An event raised on an animator reaches its handlers at the animator's next update.
            var animator = new AnimatorComponent();
            var heard = new List<string>();
            // Only events whose sender is this animator are recorded.
            animator.EventHandlers += (sender, e) => { if (sender == animator) heard.Add(e.Name); };
            var animatorObject = new GameObject("Animator", animator) { Parent = fixture.World.LevelComponents };
            fixture.RunFrames(1);
            animator.RaiseEvent(AnimatorEventArgs.ClipEnd);
            // RaiseEvent alone has not called the handlers yet.
            Assert.Empty(heard);
            fixture.RunFrames(1);
            Assert.Equal(new[] { AnimatorEventArgs.ClipEnd }, heard);

            animated.Destroy();
            animatorObject.Destroy();
        }
    }
}
