namespace Ixtarex.Engine
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Ixtarex.Templates;

    public abstract partial class Component
    {
        /// <summary>
        /// The entity the component stands on: its game object (null while it is on none).
        /// </summary>
        [Browsable(false), TemplateIgnore]
        protected internal GameObject Entity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GameObject; }
        }
    }
}
