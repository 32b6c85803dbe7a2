using System;

namespace UserInterface.Components
{
    /// <summary>
    /// Names the child of the movie symbol that the loader sets into this field.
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
