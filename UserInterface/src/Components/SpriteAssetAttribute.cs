using System;

namespace UserInterface.Components
{
    /// <summary>
    /// Marks the fields of a sprite that its movie symbol fills.
    /// </summary>
    public class SpriteAssetAttribute : Attribute
    {
        /// <summary>
        /// A field filled with the symbol's child of the given instance name; an empty name means
        /// the child named as the field.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
        public class ExportAttribute : Attribute
        {
            public string InstanceName { get; set; }
        }
    }
}
