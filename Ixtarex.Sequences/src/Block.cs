using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Ixtarex.Util;
using System.Collections;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Basic building block of the sequence systems
    /// </summary>
    public abstract partial class Block
    {
        /// <summary>
        /// Shared by all threads and keyed by block type, hence the concurrent dictionary.
        /// </summary>
        static System.Collections.Concurrent.ConcurrentDictionary<Type, List<PropertyTypeInfo>> staticPropertiesCache = new System.Collections.Concurrent.ConcurrentDictionary<Type, List<PropertyTypeInfo>>();
        string categoryPath;

        void CreateStaticProperties()
        {

        }

        /// <summary>
        /// Called just before this block is added to a <see cref="Sequence"/> or <see cref="SubSequenceBlock"/> or the <see cref="Sequence"/> is started.
        /// </summary>
        public virtual void Init() { }
        /// <summary>
        /// Called when the <see cref="Sequence"/> is stopped.
        /// </summary>
        public virtual void OnStop(IScriptContext context) {}

        /// <summary>
        /// Manually remove a connection -- can cause problems
        /// </summary>
        protected void RemoveConnection(Connection connection)
        {
            // The events fire even if the connection was not in the list.
            connections.Remove(connection);
            OnConnectionRemoved(connection);
            OnChanged();
        }

        /// <summary>
        /// Recreate the list of <see cref="Connection"/>
        /// </summary>
        protected void RefreshConnections(List<Connection> connectionsList)
        {
            // Builds a new order: connections without Output first, then inputs reached
            // breadth-first from the first of them, then one input per output-owning connection,
            // sorted by Output.Id.
            List<Connection> newList = new List<Connection>();

            newList.AddRange(connectionsList.Where(c => c.Output == null));
            if (newList.Count > 0)
            {
                List<Connection> children = new List<Connection>();
                // Only the first Output-less connection's links are followed; any others are kept
                // but their links are not walked.
                children.AddRange(newList[0].Links.Select(l => l.Input));

                // Each step appends the front connection's linked inputs before removing it.
                // A connection already in the list is skipped, so each is added and walked once.
                HashSet<Connection> seen = new HashSet<Connection>(newList);
                while (children.Count > 0)
                {
                    if (seen.Add(children[0]))
                    {
                        newList.Add(children[0]);
                        children.AddRange(children[0].Links.Select(l => l.Input));
                    }
                    children.RemoveAt(0);
                }
            }
            // First throws InvalidOperationException for any output connection that has no link
            // whose input has an Output.
            newList.AddRange(connectionsList.Where(c => c.Output != null).OrderBy(c => c.Output.Id).Select(c => c.Links.First(l => l.Input.Output != null).Input));
            connections = newList;
        }

        /// <summary>
        /// In the base class Text is the block's name; subclasses override it to show more.
        /// </summary>
        public virtual string Text { get { return Name; } }

        /// <summary>
        /// A full list of <see cref="Connection"/>s. This includes inputs and outputs
        /// </summary>
        public List<Connection> ConnectionsList
        {
            // Returns the live list, so changes made through it raise neither ConnectionRemoved
            // nor Changed.
            get { return connections; }
        }

        /// <summary>
        /// All <see cref="Connection"/>s 
        /// </summary>
        public IEnumerable<Connection> Connections
        {
            get { return connections; }
        }

        /// <summary>
        /// Enumerate all <see cref="SequenceProperty"/>
        /// </summary>
        public IEnumerable<SequenceProperty> Properties
        {
            get
            {
                return properties.Values;
            }
        }

        /// <summary>
        /// The dictionary of <see cref="SequenceProperty"/>
        /// </summary>
        public IReadOnlyDictionary<string, SequenceProperty> PropertiesByName
        {
            get
            {
                // A read-only view of the live dictionary, so later property changes show through
                // it.
                return properties;
            }
        }

        /// <summary>
        /// The setters are write-only; values are kept only in private fields.
        /// </summary>
        private class PropertyTypeInfo
        {
            FieldOrPropertyInfo info;
            string name;
            Type type;

            public FieldOrPropertyInfo Property
            {
                set { info = value; }
            }

            public string PropertyName
            {
                set { name = value; }
            }

            public Type PropertyType
            {
                set { type = value; }
            }
        }

        /// <summary>
        /// Some information how this block should be shown. This is just a hint for the editor and may be ignored.
        /// </summary>
        public SerialHints SerialHints
        {
            // Write-only hint; nothing in this class depends on it.
            set { serialHints = value; }
        }

        /// <summary>
        /// Called when any connection to this block is changed.
        /// </summary>
        public virtual void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised when any connection of this block is changed.
        /// </summary>
        public event EventHandler Changed;
        public event EventHandler<ConnectionEventArgs> ConnectionRemoved;
        public bool DisableOnChangeEvent = false;

        protected virtual void OnConnectionRemoved(Connection connection)
        {
            if (ConnectionRemoved != null)
                ConnectionRemoved(this, new ConnectionEventArgs(connection));
        }

	/// <summary>
	/// Forwards style changes as a general Changed notification.
	/// </summary>
	void styles_Changed(object sender, EventArgs e)
	{
	   	OnChanged();	 
	}
        
        /// <summary>
        /// The <see cref="Connection"/> used for <see cref="WriteConnection.Properties"/>.
        /// </summary>
        public Connection InfoConnection
        {
            get { return infoConnection; }
            // Only this class can replace the info connection.
            private set { infoConnection = value; }
        }

        Connection infoConnection;
        List<Connection> connections = new List<Connection>();
        Dictionary<string, SequenceProperty> properties = new Dictionary<string, SequenceProperty>();
        private SerialHints serialHints;
    }
}
