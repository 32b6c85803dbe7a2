namespace Ixtarex.Engine
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Ixtarex.Templates;

    public abstract partial class Component
    {
        /// <summary>
        /// Whether the component is enabled (Enabled), under the name its status change tells it
        /// (StatusChangedArgs.IsEnabled).
        /// </summary>
        [Browsable(false), TemplateIgnore]
        public bool IsEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Enabled; }
        }
    }
}
