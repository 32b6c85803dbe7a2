using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a method that has one implementation a context (e.g. a platform): this one belongs to
    /// <see cref="Context"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MultipleImplementationContextMethodAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultipleImplementationContextMethodAttribute(object context)
        {
            Context = context;
        }

        /// <summary>
        /// The context this implementation belongs to.
        /// </summary>
        public object Context { get; private set; }
    }
}
