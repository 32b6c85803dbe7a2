using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Runs a sequence for one owner: binds event blocks, throttles repeated triggers and stores
    /// host-level variables.
    /// </summary>
    public class SequenceHost : IScriptContext
    {
		float deltaTime;
		List<Fiber> pendingFibers = new List<Fiber>();
		List<Fiber> currentFibers = new List<Fiber>();
		Fiber currentDebugFiber;
		
        Dictionary<string, object> variables = new Dictionary<string, object>();
		
        Dictionary<Connection, float> lastTimeTriggerEvent = new Dictionary<Connection, float>();
        const int maxTimeToLive = 32;
		float timer;
		
        IScriptComponent owner;

        IStateMachine stateMachine;
        Sequence sequence;

        public List<SubStateMachineBlock> subStateMachineBlocksStackTemp = new List<SubStateMachineBlock>();

        Sequence currentSequenceExecuted;

        List<SubStateMachineBlock> subStatesToRemoveInStack = new List<SubStateMachineBlock>();

        public SequenceHost(IScriptComponent owner, IStateMachine stateMachine = null)
        {
            this.owner = owner;
            this.stateMachine = stateMachine;
        }
		
		public void Dispose()
		{
		}

        /// <summary>
        /// A null sequence is stored without initialising anything or notifying the owner.
        /// </summary>
        public void SetSequence(Sequence sequence)
        {
            this.sequence = sequence;

            if (this.sequence != null)
            {
                this.sequence.Init(this);
                owner.ScriptComponentInitialized();
            }
        }

        /// <summary>
        /// Unbinding comes first because BindEvents adds handlers with +=. Without it, blocks that
        /// stay bound would get a second handler and fire twice. Queued sub states leave the stack
        /// only after rebinding.
        /// </summary>
        void stateMachine_StateChanging(object sender, StateChangedEventArgs e)
        {
            UnbindEvents();
            BindEvents(e.PreviousState, e.NewState);

            //restore original outConnectionList
            foreach (SubStateMachineBlock subStateToRemove in subStatesToRemoveInStack)
            {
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

            if (exitStateEventsOnly)
            {
                // Exit mode takes only exit-listening blocks of the named state. The other mode
                // takes every non-exit block, whatever its state.
                eventEnumerable = sequence.Blocks.OfType<EventBlock>().Where(e => e.ListenForExitEvent && e.TheState.Name == stateToBind).Cast<EventBlock>();
            }
            else
            {
                eventEnumerable = sequence.Blocks.OfType<EventBlock>().Where(e => !e.ListenForExitEvent).Cast<EventBlock>();
            }

            EventBlock[] events = eventEnumerable.ToArray();

            foreach (EventBlock eventBlock in events)
            {
                // Each call adds one more handler, so binding twice without unbinding doubles the
                // deliveries.
                eventBlock.EventTriggered += scriptContext_EventTriggered;
                eventBlock.BindEvent();
            }
        }

        void BindEvents(string previousState = "", string newState = "")
        {
            BindEvents(sequence, newState);

            // Sub state machines are bound in reverse list order, each with its Action as the
            // state name.
            var subStateStack = SubStateMachineBlocksStack.Reverse();

            foreach (var subStateMachineBlock in subStateStack)
            {
                BindEvents(subStateMachineBlock.Sequence, subStateMachineBlock.Action);
            }
        }

        /// <summary>
        /// Each out connection has a 1 second cooldown, measured on timer. If the last run was at
        /// 3.2, a trigger at 4.0 (gap 0.8) is dropped and one at 4.3 runs and is recorded. A
        /// connection's first trigger always runs.
        /// </summary>
        public void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e)
        {
            var currentTime = timer;

            float lastExecutionDate;
            if (lastTimeTriggerEvent == null)
            {
                lastTimeTriggerEvent = new Dictionary<Connection, float>();
            }
            
            if (lastTimeTriggerEvent.TryGetValue(e.OutConnection, out lastExecutionDate))
            {
                const int cooldownTime = 1; // in seconds

                if (currentTime - lastExecutionDate < cooldownTime)
                {
                    return;
                }

                // Remove and Add together replace the stored time.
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
                    SetVariable(p.Key.Name, p.Value);
                }
            }

            // Runs after every property value is set, so a key's SetVariables overwrite a property
            // of the same name.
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

            // pendingFibers must not be empty here; Last() throws InvalidOperationException on an
            // empty list.
            currentFibers.Add(pendingFibers.Last());
            
            Resume();
        }

        /// <summary>
        /// Unbinds the event blocks watched from the given sequence
        /// </summary>
        void UnbindEvents(Sequence sequence, bool stateChangingEventsOnly = false)
        {
            if (sequence == null)
            {
                return;
            }

            IEnumerable<EventBlock> eventEnumerable = sequence.Blocks.OfType<EventBlock>();

            if (stateChangingEventsOnly)
            {
                eventEnumerable = eventEnumerable.Where(e => e.ListenForExitEvent);
            }

            EventBlock[] events = eventEnumerable.ToArray();

            foreach (EventBlock eventBlock in events)
            {
                eventBlock.EventTriggered -= scriptContext_EventTriggered;
            }
        }

        void UnbindEvents()
        {
            UnbindEvents(sequence);

            foreach (var subStateMachineBlock in SubStateMachineBlocksStack)
            {
                UnbindEvents(subStateMachineBlock.Sequence);
            }
        }

        public void Update(float deltaTime)
        {
            // Stored before Resume so the timer advances by this frame's delta.
            DeltaTime = deltaTime;

            Resume();
        }

        /// <summary>
        /// Resumes execution of the interrupted fiber (from event block, join block, etc)
        /// </summary>
		public void Resume()
		{
			// timer grows by DeltaTime on every call, including calls from event handling.
			// Update(0.016) followed by one accepted trigger in the same frame adds 0.032.
			timer += DeltaTime;
		}

		void RunEvent(Block eventBlock)
		{
			// One new fiber per out connection of the event block.
			foreach (Connection connection in eventBlock.OutConnections)
			{
				Fiber fiber = new Fiber(Sequence);
				fiber.Init(this, connection);
				
				Resume();
			}
		}
		
        public void SetVariable(string name, object value, VariableContext context = VariableContext.Sequence)
        {
            // SubStateMachine scope goes to the first running fiber and is dropped when none is
            // running. All other scopes are stored in the host.
            if (context == VariableContext.SubStateMachine)
            {
                if (currentFibers.Count > 0)
                {
                    var fiber = currentFibers.First();
                    fiber.SetVariable(name, value, context);
                }
            }
            else
            {
                variables[name] = value;
            }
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
            // Adding or removing a handler raises the event at once, with null args.
            add
            {
                currentSequenceExecutedChangedImpl += value;
                OnCurrentSequenceExecutedChanged(null, CurrentSequenceExecuted);
            }
            remove
            {
                currentSequenceExecutedChangedImpl -= value;
                OnCurrentSequenceExecutedChanged(null, CurrentSequenceExecuted);
            }
        }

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

            // The setter does not raise CurrentSequenceExecutedChanged.
            private set
            {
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


    /// <summary>
    /// Source and Target can only be set inside this assembly. Sequence.ChangeLink relies on this.
    /// </summary>
    public class Link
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
        }

        public Connection Source
        {
            get { return source; }
            internal set { source = value; }
        }

        public Connection Target
        {
            get { return target; }
            internal set { target = value; }
        }

        int priority;
        public int Priority
        {
            set
            {
            }
        }

        protected virtual void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, null);
            }
        }

        string text;
        public string Text
        {
            set
            {
            }
        }

        public SerialHints SerialHints
        {
            set{}
        }
    
    
        public string VariableName
        {
            get;
        }
    }
}
