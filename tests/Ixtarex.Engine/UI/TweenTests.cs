/*
 * Drives two sprites through frame-stepped tweens. One animates Alpha and X with an ease until it
 * completes; the other moves X but is cancelled through its token partway. After two frames the
 * first must be partway. Once cancelled, the second must stay where it stopped, short of its
 * target.
 */
using Ixtarex.Engine.Tests.Flash;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Ixtarex.Engine.Tests.UI
{
    [Collection(EngineCollection.Name)]
    public class TweenTests
    {
        readonly EngineFixture fixture;

        public TweenTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ATweenMovesADisplayObjectOverFramesToItsEndAndACancelledOneStops()
        {
            FlashMovies.Movie(fixture, "Tweens.swf", typeof(TestRoot).FullName);
            var moving = new Sprite { Alpha = 0f };
            var cancelled = new Sprite();
            var token = new TweenCancellationToken();
            bool completed = false;
            fixture.RunFrames(1);

            var tween = new Tween(moving, 0.5f, new TweenProperties(new { Alpha = 1f, X = 50f }, 0f, Quadratic.EaseIn));
            tween.Complete += sender => completed = true;
            new Tween(cancelled, 0.5f, new TweenProperties(new { X = 100f }), null, token);
            // Two frames run on both tweens, so the first has left 0 but not reached 1, and the
            // second has moved without finishing.
            fixture.RunFrames(2);
            Assert.InRange(moving.Alpha, 0.0001f, 0.9999f);
            token.Invoke();
            float stoppedAt = cancelled.X;
            // Steps one frame at a time, capped at 300, until Complete fires, so a tween that
            // never ends fails the test rather than hanging it.
            for (int frame = 0; frame < 300 && !completed; frame++)
                fixture.RunFrames(1);

            Assert.True(completed);
            Assert.Equal(1f, moving.Alpha);
            Assert.Equal(50f, moving.X);
            Assert.Equal(stoppedAt, cancelled.X);
            Assert.True(stoppedAt < 100f);
        }
    }
}
