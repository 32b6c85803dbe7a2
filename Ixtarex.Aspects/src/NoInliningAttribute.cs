using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a member whose body the aspect weaver keeps out of line, as MethodImpl(NoInlining) does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public class NoInliningAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoInliningAttribute()
        {
        }
    }
}
