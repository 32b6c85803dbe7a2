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
        public SequenceProperty(string name) : base(typeof(T), name)
        {
        }

        /// <summary>
        /// The property's value as a T: the linked port's value when it has one, else the
        /// immediate value; the default of T when neither converts.
        /// </summary>
        public T Evaluate()
        {
            object value = Value;
            if (value is T)
                return (T)value;
            if (value == null)
                return default(T);
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                return (T)Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// The value as read while <paramref name="context"/> runs the block.
        /// </summary>
        public T GetValueFromContext(IScriptContext context)
        {
            return Evaluate();
        }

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

        internal Block instance;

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

        /// <summary>
        /// Ties the property to the block's port it reads through; used by Block.AddDataPort.
        /// </summary>
        internal void Bind(string propertyName, Connection propertyConnection, Block owner)
        {
            if (name == null)
                Name = propertyName;
            connection = propertyConnection;
            instance = owner;
            useConnection = true;
        }

        #endregion

        /// <summary>
        /// Reads a value of <paramref name="type"/> from its text: enums by member name, types
        /// built from a string (the block fields) through that constructor, others as
        /// invariant-culture conversions. Throws when the text is not such a value.
        /// </summary>
        public static object ParseValue(Type type, string text)
        {
            if (type == null)
                return text;

            Type target = Nullable.GetUnderlyingType(type) ?? type;

            if (target == typeof(string) || target == typeof(object) || text == null)
                return text;
            if (target.IsEnum)
                return Enum.Parse(target, text, true);
            if (typeof(CustomField).IsAssignableFrom(target) || target.GetConstructor(new[] { typeof(string) }) != null)
                return Activator.CreateInstance(target, text);
            return Convert.ChangeType(text, target, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a value with the type of <paramref name="info"/> (a member of the class that
        /// types a variable); without a member the text is the value.
        /// </summary>
        public static object ParseValue(FieldOrPropertyInfo info, string text)
        {
            return info == null ? text : ParseValue(info.FieldOrPropertyType, text);
        }

        /// <summary>
        /// A script variable holding <paramref name="value"/>, typed <paramref name="type"/>.
        /// </summary>
        public static AbstractSequenceProperty<object> CreateProperty(string name, Type type, object value)
        {
            return new SequenceVariable(name, type, value);
        }

        /// <summary>
        /// The type a property of a member of type <paramref name="memberType"/> holds: a nullable
        /// holds its underlying type.
        /// </summary>
        public static Type GetPropertyType(Type memberType)
        {
            return memberType == null ? typeof(object) : (Nullable.GetUnderlyingType(memberType) ?? memberType);
        }

        #region Properties

        /// <summary>
        /// The value in use: the port's when the property reads through a linked port, else the
        /// immediate value. Setting it sets the immediate value.
        /// </summary>
        public object Value
        {
            get
            {
                if (useConnection && connection != null && connection.Output != null)
                    return connection.Value;
                return immediateValue;
            }
            set { ImmediateValue = value; }
        }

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
            set { propertyInfo = value; }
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
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised when the property is given a value (its immediate value, or its value).
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Hands <paramref name="value"/> out on the property's port; its own value is unchanged.
        /// </summary>
        public void SetValue(object value)
        {
            if (connection != null)
                connection.Value = value;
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
            set { connection = value; }
        }

        /// <summary>
        /// A property stands for the port it is bound to wherever a port is expected.
        /// </summary>
        public static implicit operator Connection(SequenceProperty property)
        {
            return property != null ? property.Connection : null;
        }

        /// <summary>
        /// The property's name, as <see cref="Name"/> holds it.
        /// </summary>
        public string PropertyName
        {
            get { return Name; }
        }

        /// <summary>
        /// The object the property holds, as <see cref="Value"/> does.
        /// </summary>
        public object PropertyValue
        {
            get { return Value; }
            set { Value = value; }
        }

        /// <summary>
        /// The type of the object the property holds.
        /// </summary>
        public Type PropertyItemType
        {
            get { return PropertyType; }
        }

        /// <summary>
        /// The type of the default value; null without one.
        /// </summary>
        public Type DefaultValueType
        {
            get { return defaultValue != null ? defaultValue.GetType() : null; }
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
