using System;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a class into which an aspect is woven; the argument names which one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AspectAttribute : Attribute
    {
        public Aspects Aspect { get; private set; }

        public AspectAttribute()
        {
        }

        public AspectAttribute(Aspects aspect)
        {
            Aspect = aspect;
        }
    }
}
