namespace Ixtarex.Engine
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Ixtarex.Templates;

    public abstract partial class Component
    {
        /// <summary>
        /// The object that owns the component: its GameObject.
        /// </summary>
        [Browsable(false), TemplateIgnore]
        public GameObject Owner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GameObject; }
        }
    }
}
