using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// One of the types a component is made as (Component.Types): its class or a base class.
    /// </summary>
    public class Template
    {
        public Template(Type underlyingType)
        {
            UnderlyingType = underlyingType;
        }

        public Type UnderlyingType { get; private set; }
    }
}
