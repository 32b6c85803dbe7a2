/*
 * Keeps, for one component type in a world, the groups whose type test accepts that type, and
 * passes each added or removed component of the type on to them. Once its world is set, the table
 * follows the world's group-added and group-removed events and also takes in the groups the world
 * already has. A group taken in is filled at once with the world's components of the type. Types
 * assignable to DynamicComponent or Delegate never join a group.
 */
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class ComponentGroupTable
    {
        private Type type;
        private World world;
        private bool isUngroupableComponent;
        private HashSet<ComponentGroup> groups = new HashSet<ComponentGroup>();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal ComponentGroupTable(World world, Type type)
        {
            // Type is set before World because the World setter at once runs
            // World_ComponentGroupAdded, which reads the type and its ungroupable flag.
            Type = type;
            World = world;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void World_ComponentGroupAdded(ComponentGroup group)
        {
            // A group with a null TypeSelector is never tracked by a table.
            if (group.HasHandlers)
            {
                if (isUngroupableComponent)
                {
                    return;
                }

                // For a group from ComponentGroup.Create with types A and B, the table keeps it
                // only when both A and B are assignable from this table's type.
                if (group.TypeSelector(type))
                {
                    groups.Add(group);

                    // The group itself skips components it already holds and, if active-only,
                    // inactive ones.
                    foreach (var component in World.ComponentsEnumerable(type))
                    {
                        group.OnComponentAdded(component);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void World_ComponentGroupRemoved(ComponentGroup group)
        {
            if (isUngroupableComponent)
            {
                return;
            }

            groups.Remove(group);
        }

        /// <summary>
        /// A component of the table's type joins the groups that take the type.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void Add(Component component)
        {
            // The groups are copied first, since a group's handlers could add or remove groups,
            // and a HashSet changed during foreach throws.
            foreach (var group in new List<ComponentGroup>(groups))
                group.OnComponentAdded(component);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void Remove(Component component)
        {
            foreach (var group in new List<ComponentGroup>(groups))
                group.OnComponentRemoved(component);
        }

        /// <summary>
        /// Adding: the component joins the table's groups; Removed: it leaves them.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void OnComponentEvent(CollectionEventType evt, Component component)
        {
            // Any event other than Adding is handled as a removal.
            if (evt == CollectionEventType.Adding)
                Add(component);
            else
                Remove(component);
        }

        /// <summary>
        /// True when the group takes the table's type.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool Includes(ComponentGroup group)
        {
            return groups.Contains(group);
        }

        public Type Type
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => type;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set
            {
                type = value;
                isUngroupableComponent = typeof(DynamicComponent).IsAssignableFrom(type) || typeof(System.Delegate).IsAssignableFrom(type);
            }
        }

        public World World
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => world;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set
            {
                world = value;
                world.ComponentGroupAdded += World_ComponentGroupAdded;
                world.ComponentGroupRemoved += World_ComponentGroupRemoved;
                // The groups the world made before this table are taken in as well.
                foreach (var group in world.Groups)
                    World_ComponentGroupAdded(group);
            }
        }

        [PassCheckSum]
        public IEnumerable<ComponentGroup> Groups
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => groups;
        }
    }
}
