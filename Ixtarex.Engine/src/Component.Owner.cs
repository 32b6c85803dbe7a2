namespace Ixtarex.Engine
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Ixtarex.Templates;

    public abstract partial class Component
    {
        /// <summary>
        /// The game object that owns the component (its GameObject); null while it is on none.
        /// Not public, as the gameObject field: components of the game declare an Owner of their own.
        /// </summary>
        [Browsable(false), TemplateIgnore]
        protected internal GameObject Owner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GameObject; }
        }

        /// <summary>
        /// The entity the component is part of: its game object (Owner).
        /// </summary>
        [Browsable(false), TemplateIgnore]
        protected internal GameObject Entity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GameObject; }
        }

        /// <summary>
        /// The game object that owns the component (Owner), under the name the animation
        /// components use.
        /// </summary>
        [Browsable(false), TemplateIgnore]
        protected internal GameObject owner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GameObject; }
        }
    }
}
