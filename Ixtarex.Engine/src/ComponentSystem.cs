/*
 * Base for a component that is also a system over a component group: a subclass supplies Group,
 * Components reads that group's members on each call, and the two virtual hooks do nothing unless
 * a subclass overrides them.
 */
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public abstract class ComponentSystem : Component, IComponentSystem
    {
        public abstract ComponentGroup Group
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get;
        }

        public System.Collections.Generic.IEnumerable<Component> Components
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => Group.Components;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void OnComponentAdded(Component component)
        {
            // This has to remain empty
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void OnComponentRemoved(Component component)
        {
            // This has to remain empty
        }
    }
}
