/*
 * Plays a named clip on a CinematicComponent as a sequence block and holds the sequence until the
 * clip ends. Setting ClassName rebuilds the block's ports, and does so only when the named type
 * derives from ComponentBlock. Setting InstanceName drops the found component and the chosen clip.
 * A run on In finds the component, hooks its CinematicStop, applies Loop, publishes the component
 * on Output Instance and starts the clip. Resume stays pending while isPlaying is true.
 * Cinematic_Stop, ClipName and OnStop clear isPlaying, and after that Resume continues through End
 * of clip.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[SequenceBlock("Cinematic", "Action")]
	public class CinematicBlock : ActionBlock
	{
        /// <summary>
        /// The context of the latest run on In, replaced on every such run.
        /// </summary>
        private IScriptContext eventContext;

        protected ClassField className;
        protected InstanceField instanceName;
        /// <summary>
        /// The component the block last played on, set by Run and cleared on an instance change, so
        /// CinematicStop can be unhooked from it later.
        /// </summary>
        protected CinematicComponent cinematicComponent;

        private EventHandler<EventArgs> classNameChangedHandler;
        private EventHandler<EventArgs> instanceNameChangedHandler;
        private EventTriggeredEventHandler eventTriggeredHandler;

        Ixtarex.Sequences.Connection inConnection;
        Ixtarex.Sequences.Connection inputInstanceConnection;
        Ixtarex.Sequences.Connection outConnection;
        Ixtarex.Sequences.Connection endOfClipConnection;
        Ixtarex.Sequences.Connection outInstanceConnection;

        private String clipName = null;
        private Boolean isPlaying = false;
        /// <summary>
        /// Null means Loop was never accepted, and the component's own loop setting is then left
        /// untouched in Run.
        /// </summary>
        private Boolean? loop = null;

        /// <summary>
        /// Adding and removing are done under lock (this), so handlers combined from different
        /// threads are not lost.
        /// </summary>
        public event EventHandler<EventArgs> ClassNameChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                lock (this)
                {
                    this.classNameChangedHandler = (EventHandler<EventArgs>)Delegate.Combine(this.classNameChangedHandler, value);
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                lock (this)
                {
                    this.classNameChangedHandler = (EventHandler<EventArgs>)Delegate.Remove(this.classNameChangedHandler, value);
                }
            }
        }

        public event EventHandler<EventArgs> InstanceNameChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                lock (this)
                {
                    this.instanceNameChangedHandler = (EventHandler<EventArgs>)Delegate.Combine(this.instanceNameChangedHandler, value);
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                lock (this)
                {
                    this.instanceNameChangedHandler = (EventHandler<EventArgs>)Delegate.Remove(this.instanceNameChangedHandler, value);
                }
            }
        }

        public event EventTriggeredEventHandler EventTriggered
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                lock (this)
                {
                    this.eventTriggeredHandler = (EventTriggeredEventHandler)Delegate.Combine(this.eventTriggeredHandler, value);
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                lock (this)
                {
                    this.eventTriggeredHandler = (EventTriggeredEventHandler)Delegate.Remove(this.eventTriggeredHandler, value);
                }
            }
        }


        [BlockProperty]
        public ClassField ClassName
        {
            get { return this.className; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            protected set
            {
                // The old component's CinematicStop is unhooked before the class changes, so a
                // clip ending later can no longer clear isPlaying for this block.
                this.RemoveReferenceToEvents();

                if (this.className != null)
                    this.className.ValueChanged -= this.classNameChangedHandler;
                this.className = value;
                // Delegates are immutable, so the field receives the handler list as it stands at
                // this moment; handlers added afterwards are reached only through the direct call
                // below.
                if (this.className != null)
                    this.className.ValueChanged += this.classNameChangedHandler;

                // The ports are rebuilt first, and then subscribers are told, so they see the new
                // ports.
                OnClassNameChanged();
                if (this.classNameChangedHandler != null)
                    this.classNameChangedHandler(this, new EventArgs());
            }
        }

        [BlockProperty]
        public InstanceField InstanceName
        {
            get { return this.instanceName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            protected set
            {
                // The same unhooking as in ClassName, done before the instance field is swapped.
                this.RemoveReferenceToEvents();

                if (this.instanceName != null)
                    this.instanceName.ValueChanged -= this.instanceNameChangedHandler;
                this.instanceName = value;
                if (this.instanceName != null)
                    this.instanceName.ValueChanged += this.instanceNameChangedHandler;

                // The choice hint and the reset of component and clip happen before subscribers
                // hear of the change.
                OnInstanceNameChanged();
                if (this.instanceNameChangedHandler != null)
                    this.instanceNameChangedHandler(this, new EventArgs());
            }
        }

        [BlockProperty]
        [Choice("Clip_Values")]
        public string ClipName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.cinematicComponent != null)
                {
                    // Unhooking stops a later end of the old clip from clearing isPlaying.
                    this.cinematicComponent.CinematicStop -= this.Cinematic_Stop;
                }

                // The clip is looked up on the component when the block runs.
                this.clipName = value;
                // With isPlaying false, a pending Resume continues through End of clip on its next
                // call instead of waiting.
                this.isPlaying = false;
            }
        }

        [BlockProperty]
        public Boolean Loop
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Loop is written to the component the block plays, and ignored while no clip is
                // chosen.
                if (this.clipName != null)
                {
                    // A value given while clipName is null is dropped. A value stored earlier
                    // stays when the clip changes, because ClipName does not reset it.
                    this.loop = value;
                }
            }
        }

        public Ixtarex.Sequences.Connection InConnection
        {
            get { return this.inConnection; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.inConnection = value; }
        }

        public Ixtarex.Sequences.Connection InputInstanceConnection
        {
            get { return this.inputInstanceConnection; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.inputInstanceConnection = value; }
        }

        public Ixtarex.Sequences.Connection OutConnection
        {
            get { return this.outConnection; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.outConnection = value; }
        }

        public Ixtarex.Sequences.Connection EndOfClipConnection
        {
            get { return this.endOfClipConnection; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.endOfClipConnection = value; }
        }

        public Ixtarex.Sequences.Connection OutInstanceConnection
        {
            get { return this.outInstanceConnection; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.outInstanceConnection = value; }
        }

        protected Dictionary<String, Object> Clip_Values
        {
            // Maps each clip's Name to the clip. Two clips with the same Name make ToDictionary
            // throw an ArgumentException. With no component yet, an empty choice list is returned.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.cinematicComponent == null ? new Dictionary<String, Object>() : this.cinematicComponent.Clips.ToDictionary<Clip, String, Object>(x => x.Name, x => x); }
        }

        public override String Text
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return "Cinematic"; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CinematicBlock()
		{
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Init(IScriptContext context)
		{
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Run(Ixtarex.Sequences.Connection input, IScriptContext context, RunResult result)
        {
            // Only the In port starts a clip. Any other input just re-checks the playing state
            // through Resume.
            if (input == this.inConnection)
            {
                // Each run on In keeps its context, so the end of the clip goes on in it.
                this.eventContext = context;
                // The component comes from the instance input when one is linked, else it is the
                // component named by InstanceName on the script's owner.
                CinematicComponent cinematicComponent = this.inputInstanceConnection.Value as CinematicComponent;
                if (cinematicComponent == null && this.instanceName != null)
                {
                    // The lookup uses the instance name and the type name "CinematicComponent" on
                    // the game object that owns the script.
                    cinematicComponent = context.GetScriptOwner().GetGameObjectComponent(this.instanceName.Value, typeof(CinematicComponent).Name) as CinematicComponent;
                }

                if (cinematicComponent == null)
                {
                    // When no component is found, isPlaying keeps its old value. After a first
                    // run, Resume then takes End of clip at once. The instance part of the message
                    // is empty when InstanceName is unset.
                    Platform.LogWarning(this, "ScriptInstance set", "CinematicComponent " + (this.instanceName != null ? this.instanceName.Value : "") + " not found on entity " + context.GetScriptOwner().GetGameObjectName());
                }
                else
                {
                    // Unhooking the previous component first keeps one clip's end from being
                    // counted twice when the same or another component is played again.
                    if (this.cinematicComponent != null)
                        this.cinematicComponent.CinematicStop -= this.Cinematic_Stop;
                    this.cinematicComponent = cinematicComponent;
                    this.cinematicComponent.CinematicStop += this.Cinematic_Stop;
                    // Loop is applied before Play, so it affects the clip being started.
                    if (this.loop.HasValue)
                        this.cinematicComponent.Loop = this.loop.Value;
                    // The component is published before the clip starts, so blocks reading Output
                    // Instance see it even while this block is pending.
                    this.outInstanceConnection.SetValue(this.cinematicComponent, context);

                    this.cinematicComponent.Play(this.clipName);
                    // Set after Play, so the flag stays true after this call and Resume below
                    // marks the run as pending.
                    this.isPlaying = true;
                }
            }

            Resume(input, context, result);
        }

        /// <summary>
        /// The block waits while its clip plays, then goes on through End of clip.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Resume(Ixtarex.Sequences.Connection input, IScriptContext context, RunResult result)
        {
            // Trace: Run on In calls Play, isPlaying becomes true, and the result is pending. The
            // component raises CinematicStop and Cinematic_Stop sets isPlaying to false. On the
            // next Resume, NextConnection becomes End of clip.
            if (this.isPlaying)
                result.setPending();
            else
                result.NextConnection = this.endOfClipConnection;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnStop(IScriptContext context)
        {
            // The component is stopped only while a clip is playing, so stopping an idle block
            // never touches cinematicComponent.
            if (this.isPlaying)
            {
                this.cinematicComponent.Stop();
                // Cleared here too, so a CinematicStop raised by Stop() or arriving later finds
                // the flag already false.
                this.isPlaying = false;
            }
        }

        /// <summary>
        /// Stops listening to the component the block played, as its class or instance changes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RemoveReferenceToEvents()
        {
            // A null component means nothing is hooked, so there is nothing to remove.
            if (this.cinematicComponent != null)
                this.cinematicComponent.CinematicStop -= this.Cinematic_Stop;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Cinematic_Stop(object sender, System.EventArgs e)
        {
            // Only the flag changes here. The sequence moves on when Resume is called next.
            this.isPlaying = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnClassNameChanged()
        {
            // Clears every connection, then ClipName = null unhooks Stop before any ports are
            // rebuilt.
            this.inConnection = null;
            // Every port reference is dropped first, so a class that is not a ComponentBlock
            // leaves the block with no ports at all.
            this.inputInstanceConnection = null;
            this.outConnection = null;
            this.endOfClipConnection = null;
            this.outInstanceConnection = null;
            this.ClipName = null;
            // An unset class, or one with a null value, leaves the block without ports.
            if (this.className != null && this.className.Value != null)
            {
                // Utility.FindType resolves the class name. When the result is not a
                // ComponentBlock subtype, IsAssignableFrom is false and no ports are added.
                if (typeof(ComponentBlock).IsAssignableFrom(Utility.FindType(this.className.Value)))
                {
                    // Port order: In, Input Instance, Out, End of clip and Output Instance, each
                    // registered as control or data and as input or output.
                    this.inConnection = new Ixtarex.Sequences.Connection("In", this);
                    AddControlPort(ControlType.In, this.inConnection);

                    this.inputInstanceConnection = new Ixtarex.Sequences.Connection("Input Instance", this);
                    AddDataPort(SequencePropertyType.Input, this.inputInstanceConnection);

                    this.outConnection = new Ixtarex.Sequences.Connection("Out", this);
                    AddControlPort(ControlType.Out, this.outConnection);

                    this.endOfClipConnection = new Ixtarex.Sequences.Connection("End of clip", this);
                    AddControlPort(ControlType.Out, this.endOfClipConnection);

                    this.outInstanceConnection = new Ixtarex.Sequences.Connection("Output Instance", this);
                    AddDataPort(SequencePropertyType.Output, this.outInstanceConnection);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnInstanceNameChanged()
        {
            // The hint accepts a type list that is null or that contains the type named by
            // ClassName. It reads className when called, so a later class change is taken into
            // account.
            this.instanceName.ChoiceHint = delegate (IEnumerable<Type> types) {
                return types == null
                    || (this.className != null && this.className.Value != null && types.Contains(Utility.FindType(this.className.Value)));
            };
            // Cleared up front: the component is looked up by the instance name when the block
            // runs.
            this.cinematicComponent = null;
            // Clears the clip after every instance change.
            this.ClipName = null;
        }
    }
}
