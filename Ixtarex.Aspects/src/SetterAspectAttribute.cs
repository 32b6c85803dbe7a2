using System;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a property whose setter the aspect weaver keeps only when the compilation symbol named
    /// by <see cref="Condition"/> is defined, as [Conditional] does for a method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SetterAspectAttribute : Attribute
    {
        /// <summary>
        /// The compilation symbol the setter depends on, e.g. "ENABLE_PROFILER".
        /// </summary>
        public string Condition { get; set; }
    }
}
