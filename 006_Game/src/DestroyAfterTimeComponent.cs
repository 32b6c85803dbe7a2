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
        }

        public void SelfDestruct()
        {
            // Subscribers run before Owner is destroyed.
            if (destroyEvent != null)
            {
                destroyEvent.Invoke(this, EventArgs.Empty);
            }

            Destroy(GameObject);
        }

        public void ResetTimer()
        {
            // Stops the pending call first, so only one SelfDestruct stays scheduled.
            this.InvokeStop("SelfDestruct");
            this.InvokeOnce("SelfDestruct", 1);
        }
    }
}
