/*
 * Gives derived and same-assembly code a read-only IsStarted view of the component's Started flag,
 * hidden from the property browser and from templates.
 */
namespace Ixtarex.Engine
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Ixtarex.Templates;

    public abstract partial class Component
    {
        /// <summary>
        /// Whether the component has started (Started).
        /// </summary>
        [Browsable(false), TemplateIgnore]
        protected internal bool IsStarted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Started; }
        }
    }
}
