using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a method reached through its fast-access token (see <see cref="FastAccess"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
    public class FastTokenAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastTokenAttribute()
        {
        }
    }
}
