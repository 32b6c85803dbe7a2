using System;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [Component("Util/Destroy After Time")]
    internal class DestroyAfterTimeComponent : Component
    {
        EventHandler<EventArgs> destroyEvent;

        public float Duration { set {} }
        public event EventHandler<EventArgs> DestroyEvent
        {
            add
            {
                // A handler whose target and method text match an existing one is not added again,
                // so repeated subscription fires it once.
                if (destroyEvent == null || !Array.Exists(destroyEvent.GetInvocationList(), x => x.Target == value.Target && "" + x.Method == "" + value.Method))
                {
                    destroyEvent += value;
                }
            }
            remove
            {
                destroyEvent -= value;
            }
        }

        public override void OnStart()
        {
            // Start and activate both schedule SelfDestruct with a delay of 1.
            this.InvokeOnce("SelfDestruct", 1);
        }

        public override void OnActivate()
        {
            this.InvokeOnce("SelfDestruct", 1);
        }

        public override void OnUpdate()
        {
            // Runs the call scheduled by InvokeOnce once its delay has passed.
            if (invokeMethod == null)
                return;
            invokeDelay -= World.DeltaTime;
            if (invokeDelay > 0f)
                return;
            var method = invokeMethod;
            invokeMethod = null;
            GetType().GetMethod(method).Invoke(this, null);
        }

        string invokeMethod;
        float invokeDelay;

        /// <summary>
        /// Schedules the public method of this component named so, to run once after delay seconds
        /// of the world's time; it replaces the call scheduled before.
        /// </summary>
        void InvokeOnce(string method, float delay)
        {
            invokeMethod = method;
            invokeDelay = delay;
        }

        /// <summary>
        /// Cancels the scheduled call of the method named so.
        /// </summary>
        void InvokeStop(string method)
        {
            if (invokeMethod == method)
                invokeMethod = null;
        }

        public void SelfDestruct()
        {
            // Subscribers run before Owner is destroyed.
            if (destroyEvent != null)
            {
                destroyEvent.Invoke(this, EventArgs.Empty);
            }

            GameObject.Destroy();
        }

        /// <summary>
        /// Destroys the object once time seconds have passed, in place of the pending delay.
        /// </summary>
        public void ForceDestroyTime(float time)
        {
            this.InvokeOnce("SelfDestruct", time);
        }

        public void ResetTimer()
        {
            // Stops the pending call first, so only one SelfDestruct stays scheduled.
            this.InvokeStop("SelfDestruct");
            this.InvokeOnce("SelfDestruct", 1);
        }
    }
}
