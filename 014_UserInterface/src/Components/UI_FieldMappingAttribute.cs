using System;

namespace UserInterface.Components
{
    /// <summary>
    /// Binds a field to the child of the movie symbol with the given instance name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class UI_FieldMappingAttribute : Attribute
    {
        public string Name { get; private set; }

        public UI_FieldMappingAttribute(string name)
        {
            Name = name;
        }
    }
}
