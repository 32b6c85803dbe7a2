/*
 * StatusChanged keeps no handler list of its own: each subscription and unsubscription is passed
 * straight to OnStatusChanged, so handlers are stored and raised there.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;

    public abstract partial class Component
    {
        /// <summary>
        /// Raised when the component's status changes (OnStatusChanged).
        /// </summary>
        public event EventHandler<StatusChangedArgs> StatusChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { this.OnStatusChanged += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { this.OnStatusChanged -= value; }
        }
    }
}
