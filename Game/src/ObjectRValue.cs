using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// A value set from the data with two companion members: a device entry's Member2 names the
    /// profile kind it sets (CPU or GPU), a setting's Member1 is its default and Member2 its
    /// other value. Two of them are equal when their values are; a bare value converts to one.
    /// </summary>
    public class ObjectRValue<T>
    {
        public T Value { get; set; }

        public object Member1 { get; set; }

        public object Member2 { get; set; }

        public static implicit operator ObjectRValue<T>(T value)
        {
            return new ObjectRValue<T> { Value = value };
        }

        public override bool Equals(object obj)
        {
            var other = obj as ObjectRValue<T>;
            return other != null && EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : EqualityComparer<T>.Default.GetHashCode(Value);
        }
    }
}
