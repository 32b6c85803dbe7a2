/*
 * Value tokens that each wrap one typed value behind an object Value property, whose setter
 * converts to the field's type. StringToken uses "as", so a non-string becomes null. The other
 * setters cast, so a wrong type throws. DecimalToken unboxes an exact float, so setting a boxed
 * int 1 throws InvalidCastException even though 1 is a number.
 */
using Ixtarex.Engine;
using System;

namespace Ixtarex.Sequences
{
    public class StringToken : ValueToken, Token
    {
        private string value;
        public StringToken(string value)
        {
            Value = value;
        }

        public object Value
        {
            get { return this.value; }
            set { this.value = value as string; }
        }
    }

    public class DecimalToken : ValueToken, Token
    {
        private float value;
        public DecimalToken(float value)
        {
            Value = value;
        }

        public object Value
        {
            get { return this.value; }
            // Unboxing requires a boxed float, and a null value throws NullReferenceException.
            set { this.value = (float)value; }
        }
    }

    public class Vector3Token : ValueToken, Token
    {
        private Vector3 value;

        public Vector3Token(Vector3 value)
        {
            Value = value;
        }

        public object Value
        {
            get { return this.value; }
            set { this.value = (Vector3)value; }
        }
    }

    public class BoolToken : ValueToken, Token
    {
        private bool value;
        public BoolToken(bool value)
        {
            Value = value;
        }

        public object Value
        {
            get { return this.value; }
            // Requires a boxed bool; null throws.
            set { this.value = (bool)value; }
        }
    }

    public class EnumToken : ValueToken, Token
    {
        private Enum value;
        public EnumToken(Enum value)
        {
            Value = value;
        }

        public object Value
        {
            get { return this.value; }
            // Enum is a reference type, so null passes and a non-enum value throws.
            set { this.value = (Enum)value; }
        }
    }
}
