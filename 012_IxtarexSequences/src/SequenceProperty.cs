using System;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// The typed setters forward to the object-typed setters in the base class; there are no
    /// getters.
    /// </summary>
    public class SequenceProperty<T> : SequenceProperty
    {
        public T ImmediateValue
        {
            set
            {
                base.ImmediateValue = value;
            }
        }
        public T DefaultValue
        {
            set
            {
                base.DefaultValue = value;
            }
        }
    }
    /// <summary>
    /// Holds either an immediate value or a connection for one block property.
    /// </summary>
    public class SequenceProperty
    {
        #region Fields

        string name;

        Type type;

        FieldOrPropertyInfo propertyInfo;

        Block instance;

        bool useConnection;

        Connection connection;

        object immediateValue, defaultValue;

        #endregion

        #region Init and dispose

        /// <summary>
        /// Binds the property to a connection, optionally owned by an instance block.
        /// </summary>
        public SequenceProperty(Type type, string name, Connection connection = null, Block instance = null)
        {
            Name = name;
            this.type = type;
            this.connection = connection;
            this.instance = instance;
        }

        /// <summary>
        /// Binds the property to a reflected field or property.
        /// </summary>
        public SequenceProperty(FieldOrPropertyInfo propertyInfo, string propertyName, Type propertyType, Block instance)
        {
            this.propertyInfo = propertyInfo;
            Name = propertyName;
            type = propertyType;
            this.instance = instance;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return name; }
            private set { name = value; }
        }

        /// <summary>
        /// No shown constructor assigns this get-only property, so it is always false.
        /// </summary>
        public bool CanConnect { get; }

        public Type PropertyType
        {
            get { return type; }
            private set { type = value; }
        }

        public FieldOrPropertyInfo PropertyInfo
        {
            get { return propertyInfo; }
            private set { propertyInfo = value; }
        }

        /// <summary>
        /// Setting a value switches off connection use until UseConnection is set again.
        /// </summary>
        public object ImmediateValue
        {
            set
            {
                immediateValue = value;
                useConnection = false;
            }
        }

        public bool UseConnection
        {
            set
            {
                useConnection = value;
            }
        }

        public Connection Connection
        {
            get { return connection; }
            private set { connection = value; }
        }

        /// <summary>
        /// Also becomes the immediate value, which turns connection use off.
        /// </summary>
        public object DefaultValue
        {
            set
            {
                defaultValue = value;
                ImmediateValue = value;
            }
        }

        #endregion
    }
}
