using System;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// One element of a tokenized expression: a value, a variable, an operator or a name.
    /// </summary>
    public interface Token
    {
    }

    /// <summary>
    /// Reads token values for the operators and wraps plain values in tokens.
    /// </summary>
    public static class TokenValues
    {
        /// <summary>
        /// The token's value as a number; bools are not numbers and throw InvalidCastException.
        /// </summary>
        public static float Decimal(ValueToken token)
        {
            object value = token.Value;
            if (value is bool || value is string || value == null)
                throw new InvalidCastException("Number expected, got " + (value ?? "null"));
            return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static bool Bool(ValueToken token)
        {
            object value = token.Value;
            if (!(value is bool))
                throw new InvalidCastException("Boolean expected, got " + (value ?? "null"));
            return (bool)value;
        }

        public static bool AreEqual(ValueToken left, ValueToken right)
        {
            if (left.Value is IConvertible && right.Value is IConvertible && IsNumber(left.Value) && IsNumber(right.Value))
                return Decimal(left) == Decimal(right);
            return Equals(left.Value, right.Value);
        }

        static bool IsNumber(object value)
        {
            return value is float || value is double || value is int || value is long || value is short || value is byte || value is decimal || value is uint;
        }

        /// <summary>
        /// A token holding <paramref name="value"/>: text, number, boolean, enum or vector.
        /// </summary>
        public static ValueToken From(object value)
        {
            if (value is ValueToken)
                return (ValueToken)value;
            if (value is bool)
                return new BoolToken((bool)value);
            if (value is Enum)
                return new EnumToken((Enum)value);
            if (value is Vector3)
                return new Vector3Token((Vector3)value);
            if (IsNumber(value))
                return new DecimalToken(Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture));
            return new StringToken(value == null ? null : value.ToString());
        }
    }
}
