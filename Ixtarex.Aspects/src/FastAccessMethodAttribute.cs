using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks the <see cref="IFastAccess"/> method that a fast-access class implements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class FastAccessMethodAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessMethodAttribute()
        {
        }
    }
}
