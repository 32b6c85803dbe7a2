using System;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a class on which the weaver implements the given interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ImplementsAttribute : Attribute
    {
        public Type InterfaceType { get; private set; }

        public ImplementsAttribute(Type interfaceType)
        {
            InterfaceType = interfaceType;
        }
    }
}
