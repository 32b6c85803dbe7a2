using System;
using System.ComponentModel;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// One of the types a component is made as (Component.Types): its class or a base class.
    /// A component is itself the template entry of its own type.
    /// </summary>
    public class Template
    {
        public Template(Type underlyingType)
        {
            UnderlyingType = underlyingType;
        }

        protected Template()
        {
            UnderlyingType = GetType();
        }

        [Browsable(false), TemplateIgnore]
        public Type UnderlyingType { get; private set; }
    }
}
