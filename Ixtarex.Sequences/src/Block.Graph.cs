using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Identity, ports and links of a block, as the sequence, the loader and the fibers use them.
    /// </summary>
    public abstract partial class Block
    {
        string id;
        string name;

        /// <summary>
        /// Unique within its sequence; the sequence gives one to a block added without it.
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The block's name; by default the name its <see cref="SequenceBlockAttribute"/> gives, else its type name.
        /// </summary>
        public string Name
        {
            get
            {
                if (name != null)
                    return name;
                var attribute = (SequenceBlockAttribute)Attribute.GetCustomAttribute(GetType(), typeof(SequenceBlockAttribute));
                return attribute != null && !string.IsNullOrEmpty(attribute.Name) ? attribute.Name : GetType().Name;
            }
            set { name = value; }
        }

        /// <summary>
        /// The template the block was made from, if any.
        /// </summary>
        public string TemplateName { get; set; }

        /// <summary>
        /// The sequence holding this block; set by <see cref="Sequences.Sequence.AddBlock"/>.
        /// </summary>
        public Sequence Sequence { get; set; }

        /// <summary>
        /// The kind of block, from its class: states, events, values, actions.
        /// </summary>
        public BlockType Type
        {
            get
            {
                if (this is StateBlock) return BlockType.State;
                if (this is EventBlock) return BlockType.Event;
                if (this is ValueBlock) return BlockType.Value;
                if (this is ActionBlock) return BlockType.Action;
                return BlockType.None;
            }
        }

        /// <summary>
        /// The bool port whose value <see cref="ConditionValue"/> follows, if the block has one.
        /// </summary>
        public Connection ConditionalConnection { get; protected set; }

        public bool ConditionValue { get; set; }

        /// <summary>
        /// Ports links arrive at: flow inputs first in the order they were added, then data inputs.
        /// </summary>
        public List<Connection> InConnections
        {
            get { return connections.Where(c => c.IsIncoming).OrderBy(c => c.Type == ConnectionType.FlowInput ? 0 : 1).ToList(); }
        }

        /// <summary>
        /// Ports links leave from: flow and event outputs first, then data outputs.
        /// </summary>
        public List<Connection> OutConnections
        {
            get { return connections.Where(c => !c.IsIncoming && c.Type != ConnectionType.Info).OrderBy(c => c.Type == ConnectionType.FlowOutput || c.Type == ConnectionType.EventOutput ? 0 : 1).ToList(); }
        }

        /// <summary>
        /// The flow outputs of the block, in the order they were added.
        /// </summary>
        public IEnumerable<Connection> Outputs
        {
            get { return connections.Where(c => c.Type == ConnectionType.FlowOutput); }
        }

        /// <summary>
        /// The data inputs of the block (values read by the block), in the order they were added.
        /// </summary>
        public IEnumerable<Connection> ValueBlockInputs()
        {
            return connections.Where(c => c.IsIncoming && c.IsData);
        }

        /// <summary>
        /// Links arriving at this block.
        /// </summary>
        public IEnumerable<Link> InLinks
        {
            get { return connections.SelectMany(c => c.LinksList.Where(l => l.Target == c)); }
        }

        /// <summary>
        /// Links leaving this block.
        /// </summary>
        public IEnumerable<Link> OutLinks
        {
            get { return connections.SelectMany(c => c.LinksList.Where(l => l.Source == c)); }
        }

        public Connection FindConnectionByName(string connectionName)
        {
            return connections.FirstOrDefault(c => c.Name == connectionName);
        }

        /// <summary>
        /// The port of that name on one side: incoming (links arrive) or outgoing.
        /// </summary>
        public Connection FindConnectionByName(string connectionName, bool incoming)
        {
            return connections.FirstOrDefault(c => c.Name == connectionName && c.IsIncoming == incoming);
        }

        /// <summary>
        /// The port named like <paramref name="connection"/> on the other side of the block (the
        /// data input holding a switch output's case value, for one); null when there is none.
        /// </summary>
        public Connection FindConnection(Connection connection)
        {
            return connections.FirstOrDefault(c => c.Name == connection.Name && c != connection);
        }

        /// <summary>
        /// Adds a flow port: In enters the block, Out leaves it.
        /// </summary>
        public Connection AddControlPort(ControlType type, Connection connection)
        {
            return AddPort(connection, type == ControlType.In ? ConnectionType.FlowInput : ConnectionType.FlowOutput);
        }

        /// <summary>
        /// Adds flow ports, each as <see cref="AddControlPort(ControlType, Connection)"/> does.
        /// </summary>
        public IEnumerable<Connection> AddControlPort(ControlType type, IEnumerable<Connection> connections)
        {
            foreach (Connection connection in connections)
                AddControlPort(type, connection);
            return connections;
        }

        /// <summary>
        /// Adds a data port.
        /// </summary>
        public Connection AddDataPort(SequencePropertyType type, Connection connection)
        {
            return AddPort(connection, type == SequencePropertyType.Input ? ConnectionType.Input : ConnectionType.Output);
        }

        /// <summary>
        /// Adds a data port holding <paramref name="defaultValue"/> until it is set or linked.
        /// </summary>
        public Connection AddDataPort(SequencePropertyType type, Connection connection, object defaultValue)
        {
            AddDataPort(type, connection);
            connection.Value = defaultValue;
            return connection;
        }

        /// <summary>
        /// Adds a data port named <paramref name="portName"/> for a property: the property reads
        /// its value through it when it is linked.
        /// </summary>
        public Connection AddDataPort(SequencePropertyType type, SequenceProperty property, string portName)
        {
            Connection connection = AddDataPort(type, new Connection(portName));
            property.Bind(portName, connection, this);
            properties[portName] = property;
            propertiesList.RemoveAll(p => p.Name == property.Name);
            propertiesList.Add(property);
            return connection;
        }

        /// <summary>
        /// A port added again under a name the block already has on the same side replaces the
        /// old port and takes over its links, so blocks may build their ports anew on each Init.
        /// </summary>
        public Connection AddPort(Connection connection, ConnectionType type)
        {
            connection.Block = this;
            connection.Type = type;

            int index = connections.FindIndex(c => c.Name == connection.Name && c.IsIncoming == connection.IsIncoming);
            if (index < 0)
            {
                connections.Add(connection);
            }
            else if (connections[index] != connection)
            {
                Connection old = connections[index];
                foreach (Link link in old.LinksList.ToList())
                {
                    if (link.Source == old)
                        link.Source = connection;
                    if (link.Target == old)
                        link.Target = connection;
                    connection.AddLink(link);
                }
                connections[index] = connection;
            }
            return connection;
        }

        /// <summary>
        /// A port set a value through one of its links: the other end of the link receives it.
        /// </summary>
        public virtual void OnLinkValue(Link link, object value, IScriptContext context)
        {
            Connection other = link.Source != null && link.Source.Block == this ? link.Target : link.Source;
            if (other != null)
                other.Value = value;
        }

        /// <summary>
        /// Looks a block property up by name, null when the block has none of that name.
        /// </summary>
        public SequenceProperty GetBlockProperty(string propertyName)
        {
            SequenceProperty property;
            properties.TryGetValue(propertyName, out property);
            return property;
        }

        /// <summary>
        /// How the editor draws the block; set by the loader when it loads styles.
        /// </summary>
        public BlockStyle Style { get; set; }

        /// <summary>
        /// Replaces <paramref name="value"/> with the block property named like the variable
        /// passed (its last member: "style.Layer" looks up "Layer") when the block has one holding a T.
        /// </summary>
        public void FindPropertyValueByName<T>(ref T value, [System.Runtime.CompilerServices.CallerArgumentExpression("value")] string expression = null)
        {
            string propertyName = expression == null ? null : expression.Substring(expression.LastIndexOf('.') + 1);
            SequenceProperty property = propertyName == null ? null : GetBlockProperty(propertyName);
            if (property != null && property.Value is T)
                value = (T)property.Value;
        }

        /// <summary>
        /// The context the block was last initialised in; set when its sequence starts.
        /// </summary>
        public IScriptContext ScriptContext { get; set; }

        /// <summary>
        /// The context the block was last initialised in, null before its sequence started.
        /// </summary>
        protected IScriptContext FindContext()
        {
            return ScriptContext;
        }

        /// <summary>
        /// The script a context runs; null without a context.
        /// </summary>
        protected Script FindScript(IScriptContext context)
        {
            return context != null ? context.GetScript() : null;
        }

        /// <summary>
        /// True once the block was initialised in the context its sequence started with.
        /// </summary>
        public bool IsInitialized { get; set; }

        /// <summary>
        /// Builds the block's ports again (after a property that shapes them changed).
        /// </summary>
        protected void Initialize()
        {
            Init();
        }

        /// <summary>
        /// Raises <see cref="Changed"/>.
        /// </summary>
        protected void NotifyChanged()
        {
            OnChanged();
        }

        /// <summary>
        /// Writes a line to the log, tagged with the block.
        /// </summary>
        protected void Log(object message, params object[] args)
        {
            string text = message == null ? "" : (args.Length > 0 ? string.Format(message.ToString(), args) : message.ToString());
            Ixtarex.Log.Debug(Name + " [" + Id + "]: " + text, "Sequences");
        }
    }
}
