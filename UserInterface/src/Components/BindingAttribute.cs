using System;

namespace UserInterface.Components
{
    /// <summary>
    /// Binds a field to the child of the movie symbol with the given instance name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class BindingAttribute : Attribute
    {
        public string ChildName { get; private set; }

        public BindingAttribute(string childName)
        {
            ChildName = childName;
        }
    }
}
