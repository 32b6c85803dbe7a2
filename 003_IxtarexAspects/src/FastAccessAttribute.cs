using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Allowed once per class or struct and, by AttributeUsage defaults, inherited by derived
    /// classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class FastAccessAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessAttribute()
        {
        }
    }
}
