using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a class whose members the aspect weaver processes (fast access, aspects).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IxtarexAspectsAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IxtarexAspectsAttribute()
        {
        }
    }
}
