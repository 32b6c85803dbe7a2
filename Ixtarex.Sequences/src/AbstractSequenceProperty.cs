using System;
using System.Globalization;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A named, typed value a script holds (a variable): its text is turned into its type by
    /// <see cref="Parse"/>, and blocks write it through <see cref="SetValue"/>.
    /// </summary>
    public abstract class AbstractSequenceProperty<T>
    {
        protected AbstractSequenceProperty(string name, Type type, T value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The type the value has once parsed; null leaves the value as it is.
        /// </summary>
        public Type Type { get; protected set; }

        public T Value { get; protected set; }

        /// <summary>
        /// Stores a value written while <paramref name="context"/> runs.
        /// </summary>
        public abstract void SetValue(IScriptContext context, object value);

        /// <summary>
        /// Turns a value held as text into <see cref="Type"/>; a value that does not read as that
        /// type stays as it is.
        /// </summary>
        public void Parse()
        {
            string text = Value as string;

            if (text != null && Type != null && Type != typeof(string))
            {
                try
                {
                    object parsed = SequenceProperty.ParseValue(Type, text);

                    if (parsed is T)
                        Value = (T)parsed;
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
                {
                    // Not a value of that type: the text stays.
                }
            }
        }

        /// <summary>
        /// True when both hold equal values (numbers compare by value).
        /// </summary>
        public bool Equals(IScriptContext context, AbstractSequenceProperty<T> other)
        {
            if (other == null)
                return false;
            return TokenValues.AreEqual(TokenValues.From(Value), TokenValues.From(other.Value));
        }
    }

    /// <summary>
    /// A script variable: any value, kept as set.
    /// </summary>
    public class SequenceVariable : AbstractSequenceProperty<object>
    {
        public SequenceVariable(string name, Type type, object value)
            : base(name, type, value)
        {
        }

        public override void SetValue(IScriptContext context, object value)
        {
            Value = value;
            if (Type == null && value != null)
                Type = value.GetType();
        }
    }
}
