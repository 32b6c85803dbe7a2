using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Visual-scripting block that plays a clip on a cinematic component when In fires and queues
	/// the End of clip output.
	/// </summary>
	[SequenceBlock("Cinematic", "Action")]
	public class CinematicBlock : ActionBlock
	{
        private IScriptContext eventContext;

        protected ClassField className;
        protected InstanceField instanceName;
        protected CinematicComponent cinematicComponent;

        private EventHandler<EventArgs> classNameChangedHandler;
        private EventHandler<EventArgs> instanceNameChangedHandler;
        private EventTriggeredEventHandler eventTriggeredHandler;

        Connection inConnection;
        Connection inputInstanceConnection;
        Connection outConnection;
        Connection endOfClipConnection;
        Connection outInstanceConnection;

        private String clipName = null;
        private Boolean isPlaying = false;

        public event EventHandler<EventArgs> ClassNameChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                // Delegates are immutable, so combining under the lock keeps concurrent add and
                // remove calls from losing handlers.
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
                // Order matters: detach the handler from the old field, store the new one, attach
                // to it, rebuild ports, then raise the event. The field gets the handler delegate
                // as it stands now, so ClassNameChanged subscribers added later reach the field
                // only on the next set.
                this.RemoveReferenceToEvents();

                if (this.className != null)
                    this.className.ValueChanged -= this.classNameChangedHandler;
                this.className = value;
                if (this.className != null)
                    this.className.ValueChanged += this.classNameChangedHandler;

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
                // Same order as ClassName: detach from the old field, attach to the new one,
                // rebuild, then raise InstanceNameChanged with the handler as it stands now.
                this.RemoveReferenceToEvents();

                if (this.instanceName != null)
                    this.instanceName.ValueChanged -= this.instanceNameChangedHandler;
                this.instanceName = value;
                if (this.instanceName != null)
                    this.instanceName.ValueChanged += this.instanceNameChangedHandler;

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
                // Clip ports are found by connection identity, so repeated sets replace them
                // instead of piling up. While a connection is null, every port whose connection is
                // null matches.
                this.Outputs.RemoveAll(delegate (Output o) { return o.OutConnection == this.outConnection; });
                this.Inputs.RemoveAll(delegate (Input i) { return i.InConnection == this.inConnection; });

                if (this.cinematicComponent != null)
                {
                    // Unhook the old component first, so a later stop from it cannot clear
                    // isPlaying for the new clip.
                    this.cinematicComponent.Stop -= this.Cinematic_Stop;
                }

                this.clipName = value;
                if (this.clipName != null)
                {
                    // The name must be a clip of the current component, or the lookup throws
                    // KeyNotFoundException. The block then switches to that clip's instance.
                    Clip clip = (Clip)this.Clip_Values[this.clipName];
                    this.cinematicComponent = (CinematicComponent)clip.Instance;

                    // The instance input is offered only while the component has no Parent. Run
                    // then sets Parent from whatever is linked there.
                    if (this.cinematicComponent.Parent == null)
                    {
                        this.Inputs.Add(new Input(this.inConnection, new Type[] { typeof(ComponentBlock) }, "ComponentClipName", false));
                    }
                    this.Outputs.Add(new Output(this.outConnection, new Type[] { typeof(ComponentBlock) }, "ComponentClipName"));
                    this.cinematicComponent.Stop += this.Cinematic_Stop;
                }
                // Any clip change, including null, drops the playing flag, so OnStop will not stop
                // the new clip.
                this.isPlaying = false;
            }
        }

        [BlockProperty]
        public Boolean Loop
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Loop is not stored on the block. It is written straight to the selected clip's
                // component and ignored while no clip is chosen.
                if (this.clipName != null)
                {
                    Clip clip = (Clip)this.Clip_Values[this.clipName];
                    this.cinematicComponent = (CinematicComponent)clip.Instance;
                    this.cinematicComponent.Loop = value;
                }
            }
        }

        public Connection InConnection
        {
            get { return this.inConnection; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.inConnection = value; }
        }

        public Connection InputInstanceConnection
        {
            get { return this.inputInstanceConnection; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.inputInstanceConnection = value; }
        }

        public Connection OutConnection
        {
            get { return this.outConnection; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.outConnection = value; }
        }

        public Connection EndOfClipConnection
        {
            get { return this.endOfClipConnection; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.endOfClipConnection = value; }
        }

        public Connection OutInstanceConnection
        {
            get { return this.outInstanceConnection; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.outInstanceConnection = value; }
        }

        protected Dictionary<String, Object> Clip_Values
        {
            // Built fresh on every read and keyed by clip name. Clips "Intro" and "Outro" give two
            // keys. Duplicate names make ToDictionary throw ArgumentException. With no component
            // the result is empty.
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
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (input == this.inConnection)
            {
                // Each run on In gets a new context, kept so the end-of-clip command and the
                // parent lookup share it.
                this.eventContext = context.CreateNext();
                if (input.LinkedInput != null)
                {
                    // The parent comes from the component block on the other end of the link,
                    // resolved in the new context.
                    ComponentBlock block = (ComponentBlock)input.LinkedInput.LinkedOutput.ToObject(this.eventContext);
                    this.cinematicComponent.Parent = (Component)block.Instance;
                }

                Clip clip = (Clip)this.Clip_Values[this.clipName];
                GameObject gameObject = (GameObject)clip.Entity.ToObject(this.eventContext);
                CinematicComponent cinematicComponent = gameObject.GetComponent<CinematicComponent>(this.cinematicComponent.Name);

                if (this.cinematicComponent == null)
                {
                    Platform.LogWarning(this, "ScriptInstance set", "CinematicComponent " + this.cinematicComponent.Name + " not found on entity " + gameObject.Name);
                }
                else
                {
                    // isPlaying is set only after Play, and OnStop relies on it.
                    this.cinematicComponent.Play();
                    this.isPlaying = true;
                }
            }

            // Only one end-of-clip command is queued per result: if one for endOfClipConnection
            // already exists, none is added. This runs for every input, not just In, and reuses
            // the context from the last run on In.
            if (result.Commands.Where(delegate (Command c) { return c.Connection == this.endOfClipConnection; }).Count<Command>() == 0)
                result.CreateCommand(this.endOfClipConnection, this.eventContext);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnStop(IScriptContext context)
        {
            // Stops only a clip this block started that has not yet reported its own stop.
            if (this.isPlaying)
            {
                this.cinematicComponent.Stop();
                this.isPlaying = false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Cinematic_Stop(object sender, System.EventArgs e)
        {
            // Raised by the component when the clip ends, so OnStop does not stop it a second
            // time.
            this.isPlaying = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnClassNameChanged()
        {
            // Clears every connection, then ClipName = null drops the clip ports and unhooks Stop
            // before any ports are rebuilt.
            this.inConnection = null;
            this.inputInstanceConnection = null;
            this.outConnection = null;
            this.endOfClipConnection = null;
            this.outInstanceConnection = null;
            this.ClipName = null;
            if (this.className != null && this.className.Value != null)
            {
                // An instance whose Type does not accept the new class value is dropped. It is
                // written to the field directly, so InstanceNameChanged is not raised.
                if (this.instanceName != null && this.instanceName.Value != null
                    && this.instanceName.Type != null && !this.instanceName.Type.IsInstanceOfType(this.className.Value))
                {
                    this.instanceName = null;
                }
                // Ports exist only when the class value is ComponentBlock or derives from it.
                // Otherwise the block has no ports.
                if (typeof(ComponentBlock).IsAssignableFrom(this.className.Value))
                {
                    this.inConnection = new Connection(this, "In");
                    Inputs.Add(new Input(this.inConnection, new Type[] { typeof(ActionBlock) }, "In"));

                    this.inputInstanceConnection = new Connection(this, "Input Instance");
                    Inputs.Add(new Input(this.inputInstanceConnection, new Type[] { typeof(ComponentBlock) }, "Input Instance"));

                    this.outConnection = new Connection(this, "Out");
                    Outputs.Add(new Output(this.outConnection, new Type[] { typeof(ActionBlock) }, "Out"));

                    this.endOfClipConnection = new Connection(this, "End of clip");
                    Outputs.Add(new Output(this.endOfClipConnection, new Type[] { typeof(ActionBlock) }, "End of clip"));

                    this.outInstanceConnection = new Connection(this, "Output Instance");
                    Outputs.Add(new Output(this.outInstanceConnection, new Type[] { typeof(ComponentBlock) }, "Output Instance"));
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnInstanceNameChanged()
        {
            // Null type lists are accepted. Otherwise a list must contain the chosen class value.
            this.instanceName.ChoiceHint = delegate (IEnumerable<Type> types) {
                return types == null
                    || (this.className != null && this.className.Value != null && types.Contains(this.className.Value));
            };
            // Cleared up front, so a failed lookup leaves no component rather than the previous
            // one.
            this.cinematicComponent = null;
            if (this.className != null && this.className.Value != null && this.instanceName != null && this.instanceName.Object != null && this.instanceName.Value != null)
            {
                if (typeof(ComponentBlock).IsAssignableFrom(this.className.Value))
                {
                    this.cinematicComponent = null;
                    GameObject gameObject = (GameObject)this.instanceName.Object;
                    if (gameObject != null)
                    {
                        var id = this.instanceName.Value;
                        Component[] components = gameObject.Components;
                        for (Int32 i = 0; i < components.Length; i++)
                        {
                            Component component = components[i];
                            // Takes the first component with a matching id. The cast throws
                            // InvalidCastException if that component is not a CinematicComponent.
                            if (component.id == id)
                            {
                                this.cinematicComponent = (CinematicComponent)component;
                                break;
                            }
                        }
                        if (this.cinematicComponent == null)
                        {
                            // No match is only logged, and the component stays null.
                            Platform.Log(gameObject.Name + " ( " + gameObject.Id + "): No Component with id " + id.Id);
                        }
                    }
                }
            }
            // Clears the clip, removing its ports, after every instance change.
            this.ClipName = null;
        }
    }
}
