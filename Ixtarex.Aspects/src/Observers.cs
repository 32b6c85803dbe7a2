using System;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Observer aspects: the weaver tells a member's observers when the marked member runs.
    /// </summary>
    public static class Observers
    {
        /// <summary>
        /// Marks a property whose setter tells its observers of the new value.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        public class SetterAttribute : Attribute
        {
        }
    }
}
