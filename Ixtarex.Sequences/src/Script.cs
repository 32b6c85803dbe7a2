using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Variables by name, as a script, a fiber or the whole game holds them.
    /// </summary>
    public class SequenceVariables
    {
        Dictionary<string, AbstractSequenceProperty<object>> properties = new Dictionary<string, AbstractSequenceProperty<object>>();

        /// <summary>
        /// The variable of that name, null when there is none.
        /// </summary>
        public AbstractSequenceProperty<object> GetProperty(string name)
        {
            AbstractSequenceProperty<object> property;
            return name != null && properties.TryGetValue(name, out property) ? property : null;
        }

        public void Add(string name, AbstractSequenceProperty<object> property)
        {
            properties[name] = property;
        }

        /// <summary>
        /// The variable of that name; a missing one throws KeyNotFoundException.
        /// </summary>
        public AbstractSequenceProperty<object> this[string name]
        {
            get { return properties[name]; }
        }

        public IEnumerable<string> Names
        {
            get { return properties.Keys; }
        }
    }

    /// <summary>
    /// What a host runs for its owner: the script's own variables, the instances its event blocks
    /// bind to by name, and the connection the script starts from.
    /// </summary>
    public class Script : EventManager
    {
        IScriptComponent owner;
        SequenceVariables localVariables = new SequenceVariables();
        Dictionary<string, object> instances = new Dictionary<string, object>();

        public Script(IScriptComponent owner)
        {
            this.owner = owner;
        }

        public SequenceVariables LocalVariables
        {
            get { return localVariables; }
        }

        /// <summary>
        /// A copy of the script's variables, for reading: writing to it leaves the script's own as they are.
        /// </summary>
        public SequenceVariables ReadVarsOnly()
        {
            var copy = new SequenceVariables();
            foreach (string name in localVariables.Names)
            {
                AbstractSequenceProperty<object> property = localVariables[name];
                copy.Add(name, new SequenceVariable(name, property.Type, property.Value));
            }
            return copy;
        }

        /// <summary>
        /// The connection the script starts from, if any.
        /// </summary>
        public Connection DefaultConnection { get; set; }

        /// <summary>
        /// Makes an instance known to event blocks under a name.
        /// </summary>
        public void RegisterInstance(string instanceName, object instance)
        {
            instances[instanceName] = instance;
        }

        /// <summary>
        /// The instance registered under that name; otherwise the owner's object of that name, or
        /// the component of that name on the owner's object.
        /// </summary>
        public object this[InstanceField instanceName]
        {
            get
            {
                object instance;
                if (instanceName == null || instanceName.Value == null)
                    return null;
                if (instances.TryGetValue(instanceName.Value, out instance))
                    return instance;
                if (owner == null)
                    return null;
                if (owner.GetGameObjectName() == instanceName.Value)
                    return owner.GetGameObject();
                return owner.GetGameObjectComponents().FirstOrDefault(component =>
                    FieldOrPropertyInfo.FindExistingField("Name", component.GetType())?.GetValue(component) as string == instanceName.Value);
            }
            set
            {
                if (instanceName != null && instanceName.Value != null)
                    RegisterInstance(instanceName.Value, value);
            }
        }

        /// <summary>
        /// The ports results leave the script through.
        /// </summary>
        public List<Connection> OutConnections { get; } = new List<Connection>();

        /// <summary>
        /// Logs for a block of this script.
        /// </summary>
        public void Log(Block block, string format, params object[] args)
        {
            Ixtarex.Log.Debug(string.Format("{0} [{1}]: {2}", block.Name, block.Id, string.Format(format, args)), "Sequences");
        }
    }
}
