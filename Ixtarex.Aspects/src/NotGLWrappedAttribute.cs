using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks an accessor or method that the weaver leaves unwrapped: it runs as written, outside the render thread's wrapping.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public class NotGLWrappedAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NotGLWrappedAttribute()
        {
        }
    }
}
