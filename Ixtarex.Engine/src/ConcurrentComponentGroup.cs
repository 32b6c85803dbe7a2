using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A group whose systems are told of its members from the thread that changes them, without
    /// going through the group's synchronizer: ConcurrentComponentAdded and
    /// ConcurrentComponentRemoved are raised as a component joins or leaves.
    /// </summary>
    public class ConcurrentComponentGroup : ComponentGroup
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal ConcurrentComponentGroup(World world, Func<Type, bool> typeSelector, object key, ComponentGroupOptions options)
            : base(world, typeSelector, key, options)
        {
        }

        public event Action<Component, ComponentGroup> ConcurrentComponentAdded;

        public event Action<Component, ComponentGroup> ConcurrentComponentRemoved;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMembershipChanged(Component component, ComponentGroupEvent evt)
        {
            Action<Component, ComponentGroup> handler = evt == ComponentGroupEvent.Added ? ConcurrentComponentAdded : ConcurrentComponentRemoved;
            if (handler != null)
                handler(component, this);
            base.OnMembershipChanged(component, evt);
        }
    }
}
