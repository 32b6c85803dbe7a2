using System;
using System.Collections.Generic;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// The name of an event of the sender's class, as an event block property holds it.
    /// </summary>
    public class EventField : CustomField
    {
        public EventField(string value)
            : base(value)
        {
        }
    }

    /// <summary>
    /// The name of a public static method of the class a method block calls.
    /// </summary>
    public class MethodField : CustomField
    {
        public MethodField(string value)
            : base(value)
        {
        }
    }

    /// <summary>
    /// The name of a field or property of the instance or class a block works on.
    /// </summary>
    public class PropertyField : CustomField
    {
        public PropertyField(string value)
            : base(value)
        {
        }

        /// <summary>
        /// A member name written where a property field is expected.
        /// </summary>
        public static implicit operator PropertyField(string value)
        {
            return value != null ? new PropertyField(value) : null;
        }
    }

    /// <summary>
    /// The name of an instance (a game object or component) as the script's
    /// <see cref="EventManager"/> knows it.
    /// </summary>
    public class InstanceField : CustomField
    {
        public InstanceField(string value)
            : base(value)
        {
        }

        /// <summary>
        /// Which instances the editor offers for the field: given the types of an instance (null
        /// when unknown), true when it may be chosen. Set by the block that holds the field.
        /// </summary>
        public Func<IEnumerable<Type>, bool> ChoiceHint { get; set; }
    }

    /// <summary>
    /// A block field whose text may change, raising Changed each time it is set.
    /// </summary>
    public class ChangingField
    {
        string value;

        public event EventHandler<EventArgs> Changed;

        public ChangingField()
        {
        }

        public ChangingField(string value)
        {
            this.value = value;
        }

        public string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (Changed != null)
                    Changed(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The full name of the enum type an enum block gives members of.
    /// </summary>
    public class EnumTypeField : ChangingField
    {
        public EnumTypeField()
        {
        }

        public EnumTypeField(string value)
            : base(value)
        {
        }

        /// <summary>
        /// The enum type of that name among the loaded assemblies, null when none has it.
        /// </summary>
        public Type EnumType
        {
            get
            {
                Type type = Utility.FindType(Value);
                return type != null && type.IsEnum ? type : null;
            }
        }
    }

    /// <summary>
    /// The name of a member of the enum type <see cref="Source"/>.
    /// </summary>
    public class EnumValueField : ChangingField
    {
        public EnumValueField()
        {
        }

        public EnumValueField(string value)
            : base(value)
        {
        }

        /// <summary>
        /// The enum type the member belongs to.
        /// </summary>
        public Type Source { get; set; }

        /// <summary>
        /// The member itself, null while the type or the name is missing or the name is not a member.
        /// </summary>
        public object ObjectValue
        {
            get
            {
                object member;
                return Source != null && Value != null && Enum.TryParse(Source, Value, out member) ? member : null;
            }
        }
    }
}
