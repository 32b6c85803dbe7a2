/*
 * Marks an operator class with its symbol, e.g. [Operator("+")]. TokenFactory registers every
 * class carrying this attribute under its Name.
 */
using System;

namespace Ixtarex.Sequences
{
    [AttributeUsage(AttributeTargets.Class)]
    public class OperatorAttribute : Attribute
    {
        private string name;
        public string Name { get { return name; } private set { name = value; } }

        public OperatorAttribute(string displayName)
        {
            name = displayName;
        }
    }
}
