using System;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a method or accessor into which the given aspect (a class deriving from Aspect) is
    /// woven.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = true)]
    public class AspectMethodAttribute : Attribute
    {
        public Type AspectType { get; private set; }

        public AspectMethodAttribute(Type aspectType)
        {
            AspectType = aspectType;
        }
    }
}
