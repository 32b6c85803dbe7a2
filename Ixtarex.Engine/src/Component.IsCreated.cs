namespace Ixtarex.Engine
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Ixtarex.Templates;

    public abstract partial class Component
    {
        /// <summary>
        /// Whether the component has been created (Created).
        /// </summary>
        [Browsable(false), TemplateIgnore]
        protected internal bool IsCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Created; }
        }
    }
}
