using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Marks a class whose settings a template must not override.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TemplateDontOverrideAttribute : Attribute
    {
        public bool DontOverride { get; private set; }

        public TemplateDontOverrideAttribute(bool dontOverride)
        {
            DontOverride = dontOverride;
        }
    }
}
