/*
 * The outermost script context: it runs a sequence's fibers and feeds them events. SetSequence
 * initialises the blocks, binds their events, registers with the debugger and starts one fiber per
 * entry point. Each Update adds to the timer and runs every current fiber: completed fibers are
 * dropped, and a fiber that stops at a breakpoint is parked until the debugger sends continue or
 * step. A fired event block is throttled per connection, copies its properties into the host's
 * variables and starts a new fiber at once. A state change unbinds all events and binds them
 * again. Link records a connection pair and raises Changed when its priority or text is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    public class SequenceHost : IScriptContext
    {
		float deltaTime;
		List<Fiber> pendingFibers = new List<Fiber>();
		/// <summary>
		/// Fibers still running. Resume walks a copy, and RunFiber removes fibers that finish.
		/// </summary>
		List<Fiber> currentFibers = new List<Fiber>();
		/// <summary>
		/// The parked fiber stays in currentFibers, but Resume skips it.
		/// </summary>
		Fiber currentDebugFiber;
		
        Dictionary<string, object> variables = new Dictionary<string, object>();
		
        /// <summary>
        /// Maps each out connection to the timer value at its last accepted trigger.
        /// </summary>
        Dictionary<Connection, float> lastTimeTriggerEvent = new Dictionary<Connection, float>();
        const int maxTimeToLive = 32;
		/// <summary>
		/// Sum of DeltaTime over every Resume call, including Resume calls made from event
		/// handlers.
		/// </summary>
		float timer;
		
        IScriptComponent owner;

        IStateMachine stateMachine;
        Sequence sequence;

        /// <summary>
        /// SubStateMachineBlocksStack returns this list as is, and a Fiber reads its first entry.
        /// </summary>
        public List<SubStateMachineBlock> subStateMachineBlocksStackTemp = new List<SubStateMachineBlock>();

        Sequence currentSequenceExecuted;

        /// <summary>
        /// Entries listed here are removed from the sub state machine stack at the next state
        /// change, after events have been bound again.
        /// </summary>
        List<SubStateMachineBlock> subStatesToRemoveInStack = new List<SubStateMachineBlock>();

        public SequenceHost(IScriptComponent owner, IStateMachine stateMachine = null)
        {
            this.owner = owner;
            this.stateMachine = stateMachine;

            if (this.stateMachine != null)
            {
                this.stateMachine.ChangingState += stateMachine_StateChanging;
            }
        }
		
		public void Dispose()
		{
		}

        public void SetSequence(Sequence sequence)
        {
            this.sequence = sequence;

            if (this.sequence != null)
            {
                // Blocks get their context before any event is bound. BindEvents(null, state)
                // picks the overload that takes two strings: it needs no default argument, so it
                // wins over the one taking a Sequence. That overload binds the main sequence and
                // then each sub state machine.
                this.sequence.Init(this);
                BindEvents(null, stateMachine != null ? stateMachine.State : "");
                AddDebugContext(this.sequence.DebugContext);

                // The run starts at the sequence's entry points, on the next update.
                foreach (Block entryPoint in this.sequence.EntryPoints.ToList())
                {
                    Fiber fiber = new Fiber(this.sequence);
                    // Calling First cannot fail here, because EntryPoints yields only blocks with
                    // at least one flow input.
                    fiber.Init(this, entryPoint.InConnections.First(c => c.Type == ConnectionType.FlowInput));
                    currentFibers.Add(fiber);
                }

                owner.ScriptComponentInitialized();
            }
        }

        void stateMachine_StateChanging(object sender, StateChangedEventArgs e)
        {
            // Unbinding first keeps each handler from being added twice; a delegate added twice
            // runs twice.
            UnbindEvents();
            BindEvents(e.PreviousState, e.NewState);

            //restore original outConnectionList
            foreach (SubStateMachineBlock subStateToRemove in subStatesToRemoveInStack)
            {
                // The stack is trimmed only after rebinding, so the BindEvents above still binds
                // sub state machines listed for removal.
                if (subStateMachineBlocksStackTemp.Contains(subStateToRemove))
                {
                    subStateMachineBlocksStackTemp.Remove(subStateToRemove);
                }
            }

            subStatesToRemoveInStack.Clear();
        }

        /// <summary>
        /// Binds the event blocks to be watched from the current sequence
        /// </summary>
        void BindEvents(Sequence sequence, string stateToBind, bool exitStateEventsOnly = false)
        {
            IEnumerable<EventBlock> eventEnumerable;

            // The state name filters only exit-event blocks; in the normal path every block that
            // doesn't listen for the exit event is bound.
            if (exitStateEventsOnly)
            {
                eventEnumerable = sequence.Blocks.OfType<EventBlock>().Where(e => e.ListenForExitEvent && e.TheState.Name == stateToBind).Cast<EventBlock>();
            }
            else
            {
                eventEnumerable = sequence.Blocks.OfType<EventBlock>().Where(e => !e.ListenForExitEvent).Cast<EventBlock>();
            }

            EventBlock[] events = eventEnumerable.ToArray();

            foreach (EventBlock eventBlock in events)
            {
                eventBlock.EventTriggered += scriptContext_EventTriggered;
                // The handler is attached before BindEvent, so an event raised during binding is
                // already heard.
                eventBlock.BindEvent();
            }

            // An action block that goes on later (a wait) raises its own triggered event: it is
            // heard as an event block's.
            if (!exitStateEventsOnly)
            {
                foreach (var triggered in TriggeredEvents(sequence))
                {
                    // A new delegate is built each time. The removal in UnbindEvents still matches
                    // it, because delegates compare equal by target and method.
                    triggered.Item2.AddEventHandler(triggered.Item1, new EventTriggeredEventHandler(actionBlock_EventTriggered));
                }
            }
        }

        /// <summary>
        /// The blocks of a sequence, other than event blocks, with a triggered event of their own.
        /// </summary>
        static IEnumerable<Tuple<Block, System.Reflection.EventInfo>> TriggeredEvents(Sequence sequence)
        {
            // GetEvents returns public events of the block's runtime type. Only those whose
            // handler type is exactly EventTriggeredEventHandler are kept, one pair per block and
            // event.
            return sequence.Blocks.Where(b => !(b is EventBlock)).SelectMany(b => b.GetType().GetEvents()
                .Where(e => e.EventHandlerType == typeof(EventTriggeredEventHandler)).Select(e => Tuple.Create(b, e)));
        }

        /// <summary>
        /// An action block's event goes on as an event block's when it names the connection that
        /// fired; one told only by a label and a position (a sound that stopped) starts nothing.
        /// </summary>
        void actionBlock_EventTriggered(object sender, EventTriggeredEventArgs e)
        {
            if (e.OutConnection != null)
                scriptContext_EventTriggered(sender, e);
        }

        void BindEvents(string previousState = "", string newState = "")
        {
            BindEvents(sequence, newState);

            // Sub state machines are bound from the last entry of the stack to the first, each
            // with its Action as the state name.
            var subStateStack = SubStateMachineBlocksStack.Reverse();

            foreach (var subStateMachineBlock in subStateStack)
            {
                BindEvents(subStateMachineBlock.SubSequence, subStateMachineBlock.Action);
            }
        }

        public void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e)
        {
            var currentTime = timer;

            float lastExecutionDate;
            if (lastTimeTriggerEvent == null)
            {
                lastTimeTriggerEvent = new Dictionary<Connection, float>();
            }
            
            // A connection triggered again within one second of its last accepted trigger is
            // dropped, and the stored time is left as it was. For example, accepted at 5.0, a
            // trigger at 5.6 is dropped; one at 6.0 passes because 6.0 minus 5.0 is not below 1,
            // and 6.0 becomes the stored time. A connection's first trigger always passes. The
            // lookup needs a non-null OutConnection; actionBlock_EventTriggered passes on only
            // events that have one.
            if (lastTimeTriggerEvent.TryGetValue(e.OutConnection, out lastExecutionDate))
            {
                const int cooldownTime = 1; // in seconds

                if (currentTime - lastExecutionDate < cooldownTime)
                {
                    return;
                }

                // Removing and then adding amounts to overwriting the stored time.
                lastTimeTriggerEvent.Remove(e.OutConnection);
                lastTimeTriggerEvent.Add(e.OutConnection, currentTime);
            }
            else
            {
                lastTimeTriggerEvent.Add(e.OutConnection, currentTime);
            }

            //set parameters
            foreach(var p in e.Properties)
            {
                if (p.Key != null)
                {
                    // Properties must not be null here. Each non-null key's Name becomes a host
                    // variable in Sequence scope.
                    SetVariable(p.Key.Name, p.Value);
                }
            }

            // This second pass runs after all property values are stored, so a connection's
            // SetVariables pairs overwrite property values that have the same name.
            foreach (var p in e.Properties)
            {
                if (p.Key == null)
                {
                    continue;
                }

                if (p.Key != null)
                {
                    foreach (var variable in p.Key.SetVariables)
                    {
                        SetVariable(variable.Item1, variable.Item2);
                    }
                }
            }

            // The event's fiber starts at the connection that fired.
            Fiber eventFiber = new Fiber(Sequence);
            eventFiber.Init(this, e.OutConnection);
            currentFibers.Add(eventFiber);
            
            // Resume runs every current fiber, not just the new one. It also adds DeltaTime to the
            // timer again, so each trigger moves the cooldown clock.
            Resume();
        }

        /// <summary>
        /// Unbinds the event blocks watched from the given sequence
        /// </summary>
        void UnbindEvents(Sequence sequence, bool stateChangingEventsOnly = false)
        {
            // Sub state machines may give a null SubSequence, which this check skips.
            if (sequence == null)
            {
                return;
            }

            IEnumerable<EventBlock> eventEnumerable = sequence.Blocks.OfType<EventBlock>();

            if (stateChangingEventsOnly)
            {
                // Unlike binding, this filter ignores the state name and takes every exit-event
                // block.
                eventEnumerable = eventEnumerable.Where(e => e.ListenForExitEvent);
            }

            EventBlock[] events = eventEnumerable.ToArray();

            foreach (EventBlock eventBlock in events)
            {
                // Removing a handler that was never added does nothing.
                eventBlock.EventTriggered -= scriptContext_EventTriggered;
            }

            if (!stateChangingEventsOnly)
            {
                foreach (var triggered in TriggeredEvents(sequence))
                {
                    triggered.Item2.RemoveEventHandler(triggered.Item1, new EventTriggeredEventHandler(actionBlock_EventTriggered));
                }
            }
        }

        void UnbindEvents()
        {
            UnbindEvents(sequence);

            foreach (var subStateMachineBlock in SubStateMachineBlocksStack)
            {
                UnbindEvents(subStateMachineBlock.SubSequence);
            }
        }

        /// <summary>
        /// Starts the sequence again at its entry points once its last run has ended (a behaviour
        /// tree's next tick); a run still going on is left to go on.
        /// </summary>
        public void Restart()
        {
            // A fiber parked at a breakpoint is still in currentFibers, so it also blocks a
            // restart.
            if (sequence == null || currentFibers.Count > 0)
                return;
            foreach (Block entryPoint in sequence.EntryPoints.ToList())
            {
                Fiber fiber = new Fiber(sequence);
                fiber.Init(this, entryPoint.InConnections.First(c => c.Type == ConnectionType.FlowInput));
                currentFibers.Add(fiber);
            }
        }

        public void Update(float deltaTime)
        {
            // DeltaTime is set before Resume, so the timer advances by this frame's time.
            DeltaTime = deltaTime;

            Resume();
        }

        /// <summary>
        /// Resumes execution of the interrupted fiber (from event block, join block, etc)
        /// </summary>
		public void Resume()
		{
			timer += DeltaTime;

			// A fiber stopped at a breakpoint waits for the debugger to continue or step.
			foreach (Fiber fiber in currentFibers.ToList())
			{
				if (fiber != currentDebugFiber)
					RunFiber(fiber);
			}
		}

		void RunFiber(Fiber fiber)
		{
			CurrentSequenceExecuted = fiber.Sequence;

			// Any other result leaves the fiber in the list, to run again on the next Resume.
			switch (fiber.Run())
			{
				case FiberResult.Completed:
					currentFibers.Remove(fiber);
					break;
				case FiberResult.Breakpoint:
					// The parked fiber stays in currentFibers.
					currentDebugFiber = fiber;
					break;
			}
		}

		/// <summary>
		/// Registers this host with a sequence's debugger once, and follows its continue and step orders.
		/// </summary>
		void AddDebugContext(SequenceDebugContext debugContext)
		{
			// HashSet.Add returns false for a context already present, so the host registers and
			// subscribes once per debug context, under the owner's game object name.
			if (debugContextsAdded.Add(debugContext))
			{
				debugContext.AddScriptContext(owner.GetGameObjectName(), this);
				debugContext.Continue += debugContext_Continue;
				debugContext.Step += debugContext_Step;
			}
		}

		void debugContext_Continue(object sender, EventArgs e)
		{
			RunDebugFiber(f => f.Continue());
		}

		void debugContext_Step(object sender, EventArgs e)
		{
			RunDebugFiber(f => f.Step());
		}

		/// <summary>
		/// Gives the stopped fiber the debugger's order and runs it on.
		/// </summary>
		void RunDebugFiber(Action<Fiber> order)
		{
			Fiber fiber = currentDebugFiber;
			if (fiber != null)
			{
				// The field is cleared before the order and the run, so RunFiber can park the same
				// fiber again if it reports Breakpoint. With no parked fiber, nothing happens.
				currentDebugFiber = null;
				order(fiber);
				RunFiber(fiber);
			}
		}

		/// <summary>
		/// The fiber stopped at a breakpoint, null when none is.
		/// </summary>
		public Fiber CurrentDebugFiber
		{
			get { return currentDebugFiber; }
		}

		void RunEvent(Block eventBlock)
		{
			// One fiber is started per out connection, and Resume runs after each one is added.
			// With three out connections, the first fiber can run up to three times and the timer
			// advances three times.
			foreach (Connection connection in eventBlock.OutConnections)
			{
				Fiber fiber = new Fiber(Sequence);
				fiber.Init(this, connection);
				currentFibers.Add(fiber);
				
				Resume();
			}
		}
		
        public void SetVariable(string name, object value, VariableContext context = VariableContext.Sequence)
        {
            if (context == VariableContext.SubStateMachine)
            {
                // With no running fiber, a value in SubStateMachine scope is dropped.
                if (currentFibers.Count > 0)
                {
                    var fiber = currentFibers.First();
                    fiber.SetVariable(name, value, context);
                }
            }
            else
            {
                // Every other scope shares this one dictionary.
                variables[name] = value;
            }
        }

        /// <summary>
        /// SubStateMachine scope reads the first running fiber's variables; every other scope reads
        /// the host's. An unknown name reads null.
        /// </summary>
        public object GetVariable(string name, VariableContext context = VariableContext.Sequence)
        {
            if (context == VariableContext.SubStateMachine)
            {
                // With no running fiber, the result is null.
                return currentFibers.Count > 0 ? currentFibers.First().GetVariable(name, VariableContext.Sequence) : null;
            }

            object value;
            variables.TryGetValue(name, out value);
            return value;
        }

        /// <summary>
        /// Static, so all hosts share the same global variables.
        /// </summary>
        static SequenceVariables globalVariables = new SequenceVariables();

        Script script;

        /// <summary>
        /// The owner's script, made with the host.
        /// </summary>
        public Script GetScript()
        {
            // The script is created on the first call and reused after that.
            return script ?? (script = new Script(owner));
        }

        public SequenceVariables GlobalVariables
        {
            get { return globalVariables; }
        }

        /// <summary>
        /// The host runs no fiber of its own.
        /// </summary>
        public Func<SequenceVariables> Local
        {
            get { return null; }
        }

        public object GetValue(Connection connection)
        {
            object value = connection.Value;
            // The type comes from DataType, otherwise from the value's runtime type, otherwise
            // null. For example, DataType null and Value 3 give typeof(int).
            return new SequenceVariable(connection.Name, connection.DataType ?? (value != null ? value.GetType() : null), value);
        }

        /// <summary>
        /// The host is the outermost context.
        /// </summary>
        public IScriptContext ParentContext
        {
            get { return null; }
        }

        public IScriptComponent GetScriptOwner()
        {
            return owner;
        }

        public override string ToString()
        {
            // With no owner, the default object text is used.
            return owner != null ? owner.GetGameObjectName() : base.ToString();
        }

        public float DeltaTime
        {
            get;
            private set;
        }

        public IEnumerable<SubStateMachineBlock> SubStateMachineBlocksStack
        {
            get
            {
                return subStateMachineBlocksStackTemp;
            }
        }

        PropertyChangedEventHandler currentSequenceExecutedChangedImpl;

        public event PropertyChangedEventHandler CurrentSequenceExecutedChanged
        {
            add
            {
                currentSequenceExecutedChangedImpl += value;
                // Subscribing or unsubscribing raises the event at once. The handler receives null
                // args, and the sequence arguments are not passed on.
                OnCurrentSequenceExecutedChanged(null, CurrentSequenceExecuted);
            }
            remove
            {
                currentSequenceExecutedChangedImpl -= value;
                OnCurrentSequenceExecutedChanged(null, CurrentSequenceExecuted);
            }
        }

        /// <summary>
        /// The event is raised only from the accessors above.
        /// </summary>
        void OnCurrentSequenceExecutedChanged(Sequence oldSequence, Sequence newSequence)
        {
            if (currentSequenceExecutedChangedImpl != null)
            {
                currentSequenceExecutedChangedImpl(this, null);
            }
        }

        public IScriptComponent Owner
        {
            get { return owner; }
            // The setter ignores its value.
            private set { }
        }

        public Sequence Sequence
        {
            get { return sequence; }
            private set { }
        }

        public Sequence CurrentSequenceExecuted
        {
            get
            {
                return currentSequenceExecuted;
            }

            private set
            {
                // The field is written only when the value differs.
                if (currentSequenceExecuted != value)
                {
                    currentSequenceExecuted = value;
                }
            }
        }

        List<Connection> resumeFibers = new List<Connection>();

        const int maxFibersInPool = 5;

        Dictionary<Sequence, Stack<Fiber>> fiberPool = new Dictionary<Sequence, Stack<Fiber>>();

        HashSet<SequenceDebugContext> debugContextsAdded = new HashSet<SequenceDebugContext>();
    }


    public partial class Link
    {
        public event EventHandler Changed;
        SerialHints serialHints;
        string guid;
        Connection source;
        Connection target;

        public Link(Connection source, Connection target)
        {
            this.Source = source;
            this.Target = target; 
            // Each new link gets a fresh GUID as its id.
            this.guid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Names the link for the debugger's link-used events; the loader may give it the file's id.
        /// </summary>
        public string Id
        {
            get { return guid; }
            set { guid = value; }
        }

        /// <summary>
        /// The end the link arrives at.
        /// </summary>
        public Connection Input
        {
            get { return target; }
        }

        public Connection Source
        {
            get { return source; }
            // Sequence.ChangeLink changes the ends while the link is detached from its
            // connections.
            internal set { source = value; }
        }

        public Connection Target
        {
            get { return target; }
            internal set { target = value; }
        }

        int priority;
        /// <summary>
        /// Orders the links leaving one connection: lower runs first.
        /// </summary>
        public int Priority
        {
            get { return priority; }
            set
            {
                // Changed is raised even when the value is unchanged. Sequence passes it on as
                // LinkChanged and then Changed.
                priority = value;
                OnChanged();
            }
        }

        protected virtual void OnChanged()
        {
            if (Changed != null)
            {
                // Changed passes null as its EventArgs.
                Changed(this, null);
            }
        }

        string text;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnChanged();
            }
        }

        public SerialHints SerialHints
        {
            set { serialHints = value; }
        }
    
    
        public string VariableName
        {
            get;
        }
    }
}
