/*
 * Subscribes when the In port runs, then triggers once the named event arrives from this skill.
 * Init creates the In and Out ports, and Init(context) binds the skill from the owning
 * SkillSequenceComponent. Run on In stores the context in waitingContext and subscribes
 * OnDiscreteEvent to the skill. A matching event fires the Out connection in that context and then
 * unsubscribes. OnStop unsubscribes without firing, but only for the waiting context.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    /// <summary>
    /// Subscribes to the skill's discrete animation events on the in port and triggers once the
    /// named event arrives from this skill. Run itself sets no NextToRun.
    /// </summary>
    [SequenceBlock("Wait for Animation Event", "Skills/Waits")]
    internal class SkillWaitForAnimationEventBlock : ActionBlock
    {
        /// <summary>
        /// Compared with == to e.EventName, so a null setting matches only a null event name.
        /// </summary>
        string animationEvent;
        SkillComponent skill;
        MorphemeComponent morpheme;
        /// <summary>
        /// Holds one context, so a second In before the event replaces the first one.
        /// </summary>
        IScriptContext waitingContext;
        Connection inConnection;
        Connection animationEventConnection;
        EventTriggeredEventHandler eventTriggered;
        
        [BlockProperty]
        public string AnimationEvent
        {
            get
            {
                return animationEvent;
            }
            set
            {
                animationEvent = value;
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
        }
        
        public SkillWaitForAnimationEventBlock()
        {   
        }

        public override void Init()
        {
            InConnection = AddControlPort(ControlType.In, new Connection("In"));
            // The output port is labelled "Out" but is kept as AnimationEventConnection, which
            // Trigger fires.
            AnimationEventConnection = AddControlPort(ControlType.Out, new Connection("Out"));
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            IScriptComponent sequence = context.GetScriptOwner();

            this.skill = ((SkillSequenceComponent)sequence).SkillComponent;
        }
        
        /// <summary>
        /// Inputs other than inConnection are ignored.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (input == inConnection)
            {

                waitingContext = context;
                 // Delegates allow duplicate subscriptions. Two Ins before the event subscribe
                 // twice, and each match then triggers and removes one copy.
                 this.skill.OnDiscreteAnimationEvent += OnDiscreteEvent;
            }
        }

        /// <summary>
        /// Removing a handler that is not subscribed does nothing, so stopping after the event has
        /// already fired is harmless.
        /// </summary>
        public override void OnStop(IScriptContext context)
        {
            if (context == waitingContext)
            {
                this.skill.OnDiscreteAnimationEvent -= OnDiscreteEvent;

            }
        }

        void OnDiscreteEvent(object sender, SkillMorphemeEventArgs e)
        {
            // The event name must match exactly (ordinal, case-sensitive). Events raised by other
            // skills are ignored.
            if (AnimationEvent == e.EventName && sender == this.skill)
            {
                // Triggers before unsubscribing and uses the stored waitingContext, not anything
                // carried by the event.
                Trigger(waitingContext);
                this.skill.OnDiscreteAnimationEvent -= OnDiscreteEvent;
            }
        }

        /// <summary>
        /// Fires the animation event output: in the context the wait began in when there is one
        /// (as the other skill waits do), else through the block's EventTriggered.
        /// </summary>
        void Trigger(IScriptContext context)
        {
            EventTriggeredEventArgs args = new EventTriggeredEventArgs(animationEventConnection, null, new System.Collections.Generic.Dictionary<Connection, object>());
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
        public Connection AnimationEventConnection
        {
            get
            {
                return animationEventConnection;
            }
            private set
            {
                animationEventConnection = value;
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
