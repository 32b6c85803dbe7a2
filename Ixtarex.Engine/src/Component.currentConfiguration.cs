namespace Ixtarex.Engine
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Ixtarex.Templates;

    public abstract partial class Component
    {
        /// <summary>
        /// The configuration the component runs under: that of its world, which tells whether it
        /// runs headless (HeadlessMode).
        /// </summary>
        [Browsable(false), TemplateIgnore]
        protected World currentConfiguration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.World; }
        }
    }
}
