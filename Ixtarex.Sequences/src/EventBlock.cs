using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Fires Out when a named event is raised on a sender found through the EventManager. Sender
    /// members are copied to output ports of the same name.
    /// An output naming no sender member takes the event arguments' readable member of that name.
    /// </summary>
    [SequenceBlock("Event", null)]
    public class EventBlock : ScriptBlock
    {
        EventField eventName;
        ClassField senderClassName;
        InstanceField senderInstanceName;

        public event EventHandler<EventArgs> EventNameChanged;
        public event EventHandler<EventArgs> SenderClassNameChanged;
        public event EventHandler<EventArgs> SenderInstanceNameChanged;
        public event EventHandler<EventArgs> StatesChanged;

        Dictionary<Connection, FieldOrPropertyInfo> propertyBindings;

        public event EventTriggeredEventHandler EventTriggered;

        public object Sender
        { get; private set; }

        List<string> roles = new List<string>();

        /// <summary>
        /// Replaces roles wholesale, whereas States appends to the existing list.
        /// </summary>
        public List<string> StatesList
        { set { roles = value; OnStatesChanged(); } }

        System.Reflection.EventInfo eventInfo = null;
        bool isBound = false;
        Delegate handler = null;

        protected Type senderType;

        public Connection OutConnection
        { get; private set; }
        public Connection TimeConnection { get; private set; }

        /// <summary>
        /// When the event fires, for event blocks ordered in time (Sequence.SortEventBlocks).
        /// </summary>
        [BlockProperty]
        public float Time { get; set; }

        /// <summary>
        /// True for a block that listens to the exit of its state rather than to its event.
        /// </summary>
        [BlockProperty]
        public bool ListenForExitEvent { get; set; }

        /// <summary>
        /// The state block this event belongs to, null outside a state machine.
        /// </summary>
        public StateBlock TheState { get; set; }

        /// <summary>
        /// Binds to the sender's event with the context the block was initialised with.
        /// </summary>
        public void BindEvent()
        {
            Bind(FindContext());
        }

        public EventBlock() : base()
        {
            EventNameChanged += EventBlock_Changed;
            SenderClassNameChanged += EventBlock_Changed;
            SenderInstanceNameChanged += EventBlock_Changed;
        }

        public override void Init()
        {
        }

        public override void Init(IScriptContext context)
        {
            AddControlPort(ControlType.Out,
                OutConnection = new Connection("Out"));
            AddDataPort(SequencePropertyType.Output,
                TimeConnection = new Connection("Time"));
            // Rebuilt on each context Init. An output whose text names a field or property of
            // senderType is bound to that member.
            propertyBindings = new Dictionary<Connection, FieldOrPropertyInfo>();
            OutConnections.ForEach(c =>
            {
                FieldOrPropertyInfo outProperty;
                // Out already has its control port, so only the other outputs get a data port. Out
                // can still be bound to a member.
                if (c != OutConnection) AddDataPort(SequencePropertyType.Output, c);
                if ((outProperty = FieldOrPropertyInfo.FindExistingField(c.Text, senderType)) != null)
                    propertyBindings.Add(c, outProperty);
            });
            Bind(context);
        }

        /// <summary>
        /// Binds at most once until Unbind. All of these are required: the event exists on
        /// senderType, the instance name is not empty, and the manager returns a non-null sender.
        /// If any fails, the block stays unbound without an error.
        /// </summary>
        public void Bind(IScriptContext context)
        {
            if (!isBound && (eventInfo = FieldOrPropertyInfo.FindEvent(eventName, senderType)) != null &&
                senderInstanceName != string.Empty &&
                (Sender = (FindScript(context) as EventManager)?[senderInstanceName]) != null)
            {
                // The delegate targets the handler by its name string, so renaming event_Triggered
                // breaks binding at runtime. The handler takes any event's arguments as EventArgs.
                eventInfo.AddEventHandler(Sender,
                    handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, typeof(EventBlock).GetMethod("event_Triggered", BindingFlags.Instance | BindingFlags.NonPublic)));
                isBound = true;
                Log("Binding to event: Sender = {0}, Sender class = {1}, Single event = {2}", Sender, senderType.Name,
                    eventName);
            }
        }

        public void Unbind()
        {
            if (isBound && eventInfo != null)
            {
                // Removes the same delegate instance that was added, since removal matches by
                // delegate equality.
                eventInfo.RemoveEventHandler(Sender, handler);
                isBound = false;
                Log("Unbinding from event: Sender = {0}, Sender class = {1}, Single event = {2}", Sender, senderType.Name,
                    eventName);
            }
        }

        protected void event_Triggered(object sender, EventArgs e)
        {
            Log("Event triggered: {0} from {1} of class {2}", eventName, Sender, senderType.Name);
            // Bound sender members are copied to their ports, and the engine time is stamped on Time.
            var data = new Dictionary<Connection, object>();
            propertyBindings.ForEach(conn => data[conn.Key] = conn.Key.Value = conn.Value.GetValue(Sender));
            // An output that names no sender member but a readable member of the event's arguments gets its value.
            foreach (Connection c in OutConnections.Where(c => c != OutConnection && !propertyBindings.ContainsKey(c)))
            {
                FieldOrPropertyInfo argument = FieldOrPropertyInfo.FindExistingField(c.Text, e?.GetType());
                if (argument != null && argument.Gettable)
                    data[c] = c.Value = argument.GetValue(e);
            }
            data[TimeConnection] = Engine.GameEngine.Time;
            if (EventTriggered != null)
                EventTriggered(this, new EventTriggeredEventArgs(OutConnection, TimeConnection, data));

            // Covered events get their callback only after the trigger has been forwarded.
            EventManager.ICoveredEvent coveredEvent = e as EventManager.ICoveredEvent;
            if (coveredEvent != null)
                coveredEvent.BlockCallback();
        }

        void EventBlock_Changed(object sender, EventArgs e)
        {
            Log(e);
        }

        /// <summary>
        /// Unbinds before binding so a changed name never leaves the old handler attached.
        /// </summary>
        protected virtual void OnEventNameChanged()
        {
            Unbind();
            Bind(FindContext());
        }

        protected virtual void OnSenderClassNameChanged()
        {
            senderType = Utility.FindType(senderClassName);
            Unbind();
            Bind(FindContext());
        }

        protected virtual void OnSenderInstanceNameChanged()
        {
            Unbind();
            Bind(FindContext());
        }

        protected virtual void OnStatesChanged()
        {
        }

        /// <summary>
        /// Equal values are ignored. Otherwise the block rebinds first and raises the change event
        /// afterwards.
        /// </summary>
        [BlockProperty]
        public EventField EventName { set { if (value != eventName) { eventName = value; OnEventNameChanged(); EventNameChanged(this, EventArgs.Empty); } } }
        [BlockProperty]
        public ClassField SenderClassName { set { if (value != senderClassName) { senderClassName = value; OnSenderClassNameChanged(); SenderClassNameChanged(this, EventArgs.Empty); } } }
        [BlockProperty]
        public InstanceField SenderInstanceName { set { if (value != senderInstanceName) { senderInstanceName = value; OnSenderInstanceNameChanged(); SenderInstanceNameChanged(this, EventArgs.Empty); } } }
        /// <summary>
        /// Adds each comma-separated entry to the existing roles; earlier entries are kept.
        /// </summary>
        [BlockProperty]
        public string States { set { value.TrySplit(",").ForEach(s => roles.Add(s)); Log("Roles: " + roles); OnStatesChanged(); if (StatesChanged != null) StatesChanged(this, EventArgs.Empty); } }
    }
}
