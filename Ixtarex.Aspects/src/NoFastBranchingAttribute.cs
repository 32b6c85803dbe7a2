using System;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a method or constructor that the fast-access aspect leaves as written: no fast
    /// branch is woven into it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public class NoFastBranchingAttribute : Attribute
    {
    }
}
