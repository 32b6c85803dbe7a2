using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a member of a type that has one implementation a context (e.g. a platform): this one belongs
    /// to <see cref="Context"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Constructor)]
    public class MultipleImplementationContextAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultipleImplementationContextAttribute(object context)
        {
            Context = context;
        }

        /// <summary>
        /// The context this implementation belongs to.
        /// </summary>
        public object Context { get; private set; }
    }
}
