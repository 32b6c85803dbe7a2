using System;
using System.Linq;
using System.Collections.Generic;

using Ixtarex.Sequences;
using Ixtarex.Engine;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Wait and Monitor Health", "Skills/Waits")]
    internal class SkillWaitAndMonitorHealthBlock : ActionBlock
    {
        SkillComponent skill;
        /// <summary>
        /// Each entry holds the monitored game object, its delayed call and the context to trigger
        /// with.
        /// </summary>
        List<Tuple<GameObject, SkillComponent.SkillDelayedCall, IScriptContext>> callsInProgress = new List<Tuple<GameObject, SkillComponent.SkillDelayedCall, IScriptContext>>();
        Connection inConnection;
        Connection delayOutConnection;
        Connection deadOutConnection;
        SequenceProperty<float> timeProperty;
        Connection monitorHealthInPortConnection;
        Connection monitorHealthOutPortConnection;
        EventTriggeredEventHandler eventTriggered;
        /// <summary>
        /// Makes the brains the block starts on a monitored object's death.
        /// </summary>
        static readonly BrainPrototyper prototyper = new BrainPrototyper();

        public SkillWaitAndMonitorHealthBlock()
        {   
        }
        
        /// <summary>
        /// Uses the same cast chain as the other skill blocks, so a behaviour of another type
        /// throws here.
        /// </summary>
        public override void Init(IScriptContext context)
        {
            base.Init(context);

            IScriptComponent sequence = context.GetScriptOwner();

            this.skill = ((SkillSequenceComponent)sequence).SkillComponent;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (input == inConnection)
            {
                // This run ends here: the delay output fires once the wait is over.
                result.setTerminate();
                // The health to watch is the object held on the monitor port.
                // Anything that is not a HealthComponent becomes null.
                HealthComponent health = monitorHealthInPortConnection.Value as HealthComponent;

                skill.AddDelayedCall(timeProperty.Evaluate(), () => OnDelayExpired(health));
            }
            else
            {
                // On the monitor input, the health component is forwarded and OnDeathEvent is
                // registered on its DeathEvent. A null health forwards and registers nothing.
                HealthComponent health = monitorHealthInPortConnection.Value as HealthComponent;
                if (health != null)
                {
                    monitorHealthOutPortConnection.Value = health;
                    health.DeathEvent += OnDeathEvent;
                }

                result.NextConnection = FindConnection(input);
            }
        }

        void OnDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            // The dying health component is the sender; any other sender gives null.
            var health = sender as HealthComponent;

            if (health != null)
            {
                // Obj is set before Start so the brain sees it, and the using block disposes the
                // brain right after Start.
                using (var killer = prototyper.CreateBrain("Game.SpawnKiller"))
                {
                    killer.Set("Obj", health.GameObject);
                    killer.Start();
                }

                // Removes every pending entry for this game object, not only the newest.
                callsInProgress.RemoveAll(tuple => tuple.Item1 == health.GameObject);
            }
        }

        private void OnDelayExpired(HealthComponent monitoredHealth)
        {
            if (monitoredHealth != null)
            {
                // Unregistering here stops a death after the delay from spawning the killer brain.
                monitoredHealth.DeathEvent -= OnDeathEvent;
            }

            // Triggers with the context of the last pending entry for the monitored object.
            Trigger(callsInProgress.LastOrDefault(tuple => tuple.Item1 == monitoredHealth?.GameObject)?.Item3);
        }

        /// <summary>
        /// Fires the delay output: in the context the wait began in when there is one (as the
        /// other skill waits do), else through the block's EventTriggered.
        /// </summary>
        void Trigger(IScriptContext context)
        {
            EventTriggeredEventArgs args = new EventTriggeredEventArgs(delayOutConnection, null, new Dictionary<Connection, object>());
            if (context != null)
                context.scriptContext_EventTriggered(this, args);
            else
                eventTriggered?.Invoke(this, args);
        }

        public Connection InConnection
        {
            get
            {
                return inConnection;
            }
            private set
            {
                inConnection = value;
            }
        }
        public Connection DelayOutConnection
        {
            get
            {
                return delayOutConnection;
            }
            private set
            {
                delayOutConnection = value;
            }
        }
        public Connection DeadOutConnection
        {
            get
            {
                return deadOutConnection;
            }
            private set
            {
                deadOutConnection = value;
            }
        }
        public Connection InMonitorHealthConnection
        {
            get
            {
                return monitorHealthInPortConnection;
            }
            private set
            {
                monitorHealthInPortConnection = value;
            }
        }
        public Connection OutMonitorHealthConnection
        {
            get
            {
                return monitorHealthOutPortConnection;
            }
            private set
            {
                monitorHealthOutPortConnection = value;
            }
        }
        public event EventTriggeredEventHandler EventTriggered
        {
            add
            {
                eventTriggered += value;
            }
            remove
            {
                eventTriggered -= value;
            }
        }    
    }
}
