using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a class as part of an optional feature, named by <see cref="Name"/>: it is used only when the
    /// program is started with that feature.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class OptInFeatureAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OptInFeatureAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The name of the feature.
        /// </summary>
        public string Name { get; private set; }
    }
}
