/*
 * Exposes a named member of a class or instance as a value block with a Get output and a Set
 * input. Each change to the instance, class or property name runs PropertyBlock_Changed, which
 * calls Init to add both ports with the default value. The data type follows the resolved member,
 * and Set records a violation while none is resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Property", "Value")]
    public class PropertyBlock : ValueBlock
    {
        InstanceField instanceName;
        ClassField className;
        PropertyField propertyName;

        public event EventHandler<EventArgs> InstanceNameChanged;
        public event EventHandler<EventArgs> TypeNameChanged;
        public event EventHandler<EventArgs> PropertyNameChanged;
        Connection getConnection;
        Connection setConnection;

        object obj = null;
        /// <summary>
        /// While null, DataType reports object, and each Set call adds one violation.
        /// </summary>
        FieldOrPropertyInfo property;

        /// <summary>
        /// What went wrong with the block's setup, one message an occurrence.
        /// </summary>
        List<string> violations = new List<string>();

        public PropertyBlock()
        {
            InstanceNameChanged += PropertyBlock_Changed;
            TypeNameChanged += PropertyBlock_Changed;
            PropertyNameChanged += PropertyBlock_Changed;
        }

        /// <summary>
        /// Each of the three renames re-adds the Get and Set ports.
        /// </summary>
        void PropertyBlock_Changed(object sender, EventArgs e)
        {
            Log("PORT ADDED");
            Init();
        }

        public override void Init()
        {
            AddDataPort(SequencePropertyType.Output,
                            getConnection = new Connection("Get"),
                            DefaultValue);
            AddDataPort(SequencePropertyType.Input,
                            setConnection = new Connection("Set"),
                            DefaultValue);
        }

        public override void Init(IScriptContext context)
        {
        }

        public override Type DataType
        {
            // While no member is resolved, the data type is object.
            get { return Ixtarex.Sequences.SequenceProperty.GetPropertyType(property == null ? typeof(object) : property.FieldOrPropertyType); }
        }

        /// <summary>
        /// Only records a problem; a resolved member is not written here.
        /// </summary>
        public override void Set(IScriptContext context, object value)
        {
            if (property == null)
            {
                violations.Add(string.Format("Property '{0}' not found in type '{1}", propertyName, instanceName));
            }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// Splits at the last dot: "Game.Player.Health" sets ClassName to "Game.Player" and
        /// PropertyName to "Health". A name with no dot gives an empty class name.
        /// </summary>
        public string FullName
        { set { string[] split = value.Split('.'); ClassName = string.Join(".", split.Take(split.Length - 1)); PropertyName = split.Last(); } }

        protected virtual void OnInstanceNameChanged()
        {
        }

        protected virtual void OnTypeNameChanged()
        {
        }

        protected virtual void OnPropertyNameChanged()
        {
        }

        /// <summary>
        /// An equal value is ignored; a new one runs the hook, then the event, and that event runs
        /// Init.
        /// </summary>
        [BlockProperty]
        public InstanceField InstanceName { set { if (value != instanceName) { instanceName = value; OnInstanceNameChanged(); InstanceNameChanged(this, EventArgs.Empty); } } }
        [BlockProperty]
        public ClassField ClassName { set { if (value != className) { className = value; OnTypeNameChanged(); TypeNameChanged(this, EventArgs.Empty); } } }
        [BlockProperty]
        public PropertyField PropertyName { set { if (value != propertyName) { propertyName = value; OnPropertyNameChanged(); PropertyNameChanged(this, EventArgs.Empty); } } }

        public Connection GetConnection { get { return getConnection; } }

        public Connection SetConnection { get { return setConnection; } }
    }
}
