/*
 * Produces a value that moves from StartValue to EndValue over Duration once StartDelay has
 * passed, with the time pushed in from outside through CurrentTime. Every change to the ease
 * settings, the duration or the time reruns update methods that store one blend method in a
 * delegate, which Value calls with the current time minus the delay. Only the constructor sets the
 * ease, duration, value and delay settings; after that only the time changes.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class Transition
    {
        /// <summary>
        /// None blends linearly and Quadratic picks a squared curve; which side's curve runs is
        /// settled by the two update methods.
        /// </summary>
        public enum Smoothing
        {
            None,
            Quadratic,
        }
        
        public Transition.Smoothing EaseIn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._easeInParam; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this._easeInParam = value;
                this.UpdateEaseInCoefficients();
            }
        }

        public Transition.Smoothing EaseOut
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._easeOutParam; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this._easeOutParam = value;
                this.UpdateEaseOutCoefficients();
            }
        }

        public float Duration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mDuration; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.mDuration = value;
                this.UpdateEaseInCoefficients();
                // The ease-out update runs after the ease-in one, so a Quadratic ease-out assignment
                // to transition is the one Value uses.
                this.UpdateEaseOutCoefficients();
            }
        }

        public float StartValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mStartValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.mStartValue = value; }
        }

        public float EndValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mEndValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.mEndValue = value; }
        }

        public float StartDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mStartDelay; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.mStartDelay = value; }
        }

        private Transition.Smoothing _easeInParam;
        private Transition.Smoothing _easeOutParam;
        private float mDuration;
        private float mStartValue;
        private float mEndValue;
        private float mStartDelay;
        /// <summary>
        /// Time in the same unit as Duration and StartDelay; it starts at 0 and is written only
        /// through CurrentTime.
        /// </summary>
        private float _currentTime;

        public float CurrentTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Both updates rerun here, so the same choice again ends up in transition.
                this._currentTime = value;
                this.UpdateEaseInCoefficients();
                this.UpdateEaseOutCoefficients();
            }
        }

        /// <summary>
        /// The blend Value calls, given start, end, time since the delay and duration; the first
        /// Duration assignment in the constructor already sets it, so Value never finds it null.
        /// </summary>
        private Func<float, float, float, float, float> transition;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Transition(float duration = 1f, float startValue = 0f, float endValue = 1f, Transition.Smoothing easeIn = Transition.Smoothing.None, Transition.Smoothing easeOut = Transition.Smoothing.None, float startDelay = 0f)
        {
            // Duration goes first and installs a delegate before EaseIn and EaseOut are set.
            // EaseOut is set last, so a Quadratic easeOut decides the curve; easeOut None keeps
            // the easeIn choice.
            this.Duration = duration;
            this.StartValue = startValue;
            this.EndValue = endValue;
            this.EaseIn = easeIn;
            this.EaseOut = easeOut;
            this.StartDelay = startDelay;
        }

        public bool IsDone
        {
            // With Duration 1 and StartDelay 0.5, the transition is done once the time reaches
            // 1.5.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._currentTime >= this.mDuration + this.mStartDelay; }
        }

        public float Value
        {
            // Before the delay ends the time passed in is negative, and the quadratic curves do
            // not clamp it, so their result can fall outside the start-to-end range.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.transition(this.mStartValue, this.mEndValue, this._currentTime - this.mStartDelay, this.mDuration); }
        }

        #region Ease In  - Ease Out Coefficients

        private void UpdateEaseInCoefficients()
        {
            switch (this._easeInParam)
            {
                case Transition.Smoothing.None:
                    this.transition = this.Linear;
                    break;
                case Transition.Smoothing.Quadratic:
                    this.transition = this.EaseInQuadratic;
                    break;
            }
        }

        private void UpdateEaseOutCoefficients()
        {
            switch (this._easeOutParam)
            {
                case Transition.Smoothing.None:
                    // A None ease-out falls back to Linear only when ease-in is also None, so a
                    // Quadratic ease-in curve stays in place; no curve eases both ends, and with
                    // Quadratic on both sides only the ease-out curve runs.
                    if (this._easeInParam == Transition.Smoothing.None)
                        this.transition = this.Linear;
                    break;
                case Transition.Smoothing.Quadratic:
                    this.transition = this.EaseOutQuadratic;
                    break;
            }
        }

        #endregion

        #region Blends

        private float Linear(float start, float end, float curTime, float duration)
        {
            return Ixtarex.Engine.Math.MapValue(curTime, 0f, duration, start, end, false);
        }


        #region Ease In - Ease Out Quadratic

        private float EaseInQuadratic(float start, float end, float curTime, float duration)
        {
            // A zero duration divides by zero here, giving an infinite or NaN t.
            var t = curTime / duration;
            // Slow start: with start 0 and end 10, half the duration gives t = 0.5, t squared
            // 0.25, value 2.5.
            var value = start + (end - start) * (t * t);
            return value;
        }

        private float EaseOutQuadratic(float start, float end, float curTime, float duration)
        {
            var t = curTime / duration;
            // Fast start, slow finish: 2t - t² is 0 at t = 0 and 1 at t = 1; with start 0 and end
            // 10, half the duration gives 0.75, so 7.5.
            var value = start + (end - start) * (2f * t - t * t);
            return value;
        }

        #endregion
        #endregion
    }

}
