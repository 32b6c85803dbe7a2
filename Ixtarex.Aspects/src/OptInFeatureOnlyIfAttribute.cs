using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a class as usable only when the feature named by <see cref="Name"/> is also enabled.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class OptInFeatureOnlyIfAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OptInFeatureOnlyIfAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The name of the feature that must be enabled.
        /// </summary>
        public string Name { get; private set; }
    }
}
