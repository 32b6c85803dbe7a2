/*
 * Checks Transition values against its clock. The start delay is taken off the current time before
 * the duration is measured. The ease-in and ease-out smoothings shape the curve between the start
 * and end values.
 */
using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine.Math
{
    public class TransitionTests
    {
        [Fact]
        public void LinearValueFollowsTheClockAfterTheDelay()
        {
            var transition = new Transition(duration: 2f, startValue: 0f, endValue: 10f, startDelay: 1f);

            // At time 2 with a 1 s delay, 1 of the 2 s has passed, so the linear value is halfway:
            // 5.
            transition.CurrentTime = 2f;
            Assert.Equal(5f, transition.Value);
            Assert.False(transition.IsDone);

            // Time 3 equals delay plus duration, so the value is the end value and the transition
            // is done.
            transition.CurrentTime = 3f;
            Assert.Equal(10f, transition.Value);
            Assert.True(transition.IsDone);
            Assert.Equal(1f, transition.StartDelay);
        }

        [Fact]
        public void EaseOutDecidesTheCurve()
        {
            var easeOut = new Transition(2f, 0f, 10f, Transition.Smoothing.None, Transition.Smoothing.Quadratic);
            var easeInOnly = new Transition(2f, 0f, 10f, Transition.Smoothing.Quadratic, Transition.Smoothing.None);

            easeOut.CurrentTime = 1f;
            easeInOnly.CurrentTime = 1f;

            // At halfway, quadratic ease-out gives 10 × (1 − 0.5²) = 7.5, and quadratic ease-in
            // gives 10 × 0.5² = 2.5.
            Assert.Equal(7.5f, easeOut.Value);
            Assert.Equal(2.5f, easeInOnly.Value);
            Assert.Equal(Transition.Smoothing.Quadratic, easeOut.EaseOut);
        }
    }
}
