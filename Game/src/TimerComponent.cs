using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Calls back once its time has gone by (world time), then again each period unless it is a
    /// one-shot timer.
    /// </summary>
    public class TimerComponent : Component
    {
        bool oneShot;
        float period;
        float remaining;
        Action<TimerComponent> callback;

        /// <summary>
        /// Starts the timer: callback after <paramref name="seconds"/>, once when oneShot.
        /// </summary>
        public TimerComponent Set(bool oneShot, float seconds, Action<TimerComponent> callback)
        {
            this.oneShot = oneShot;
            this.period = seconds;
            this.remaining = seconds;
            this.callback = callback;
            return this;
        }

        public override void OnUpdate()
        {
            if (callback == null)
                return;
            remaining -= World.DeltaTime;
            if (remaining > 0f)
                return;
            Action<TimerComponent> call = callback;
            if (oneShot)
                callback = null;
            else
                remaining += period;
            call(this);
        }
    }
}
