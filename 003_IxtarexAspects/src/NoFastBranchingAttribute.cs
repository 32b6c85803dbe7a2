using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a member that the fast-access weaver leaves out of its token switch.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Constructor)]
    public class NoFastBranchingAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoFastBranchingAttribute()
        {
        }
    }
}
