using Ixtarex.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class UnresolvedPromiseException : Exception
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public UnresolvedPromiseException() : base("Cannot wait on unresolved promise.")
        {

        }
    }

    /// <summary>
    /// Holds the components whose type passes TypeSelector. Active-only, permanent and ordered are
    /// set once from the options; later they can only be switched on, never off.
    /// </summary>
    public class ComponentGroup
    {
        private Func<Type, bool> typeSelector;
        private bool activeOnly;
        private bool permanent;
        private bool ordered;
        private object keyObject;
        private World world;
        private OrderedSet<Component> orderedComponents;
        private UnorderedSet<Component> unorderedComponents;
        private Action<Component, ComponentGroup> componentAdded;
        private Action<Component, ComponentGroup> componentRemoved;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal ComponentGroup(World world, Func<Type, bool> typeSelector, object key, ComponentGroupOptions options)
        {
            TypeSelector = typeSelector;
            ActiveOnly = options.HasFlag(ComponentGroupOptions.ActiveOnly);
            Permanent = options.HasFlag(ComponentGroupOptions.Permanent);
            Ordered = options.HasFlag(ComponentGroupOptions.Ordered);
            KeyObject = key;
            World = world;
        }

        /// <summary>
        /// Only permanent groups are back-filled here, with every component already in the world.
        /// Handlers attached before this call see those components; handlers attached after it do
        /// not.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void Initialize()
        {
            if (Permanent)
            {
                var components = World.ComponentsEnumerable();

                // Active-only permanent groups skip components whose IsActive is false at the time
                // of the call.
                if (ActiveOnly)
                {
                    components = components.Where(component => component.IsActive);
                }

                foreach (var component in components)
                {
                    OnComponentAdded(component);
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void OnComponentAdded(Component component)
        {
            // With no subscriber the delegate field is null, so the call is skipped rather than
            // throwing.
            if (componentAdded != null)
            {
                componentAdded(component, this);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void OnComponentRemoved(Component component)
        {
            if (componentRemoved != null)
            {
                componentRemoved(component, this);
            }
        }

        public IEnumerable<Component> Components
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                // Only the set that matches Ordered is exposed; the other set is never read.
                return Ordered ? orderedComponents : (IEnumerable<Component>)unorderedComponents;
            }
        }

        public event Action<Component, ComponentGroup> ComponentAdded
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            add => componentAdded += value;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            remove => componentAdded -= value;
        }

        public event Action<Component, ComponentGroup> ComponentRemoved
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            add => componentRemoved += value;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            remove => componentRemoved -= value;
        }

        /// <summary>
        /// One-way switch, allowed only while the group is empty. If the flag is already set,
        /// nothing happens.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void MakeOrdered()
        {
            if (!Ordered)
            {
                if (Components.Any())
                {
                    throw new InvalidOperationException($"Cannot turn a non-orderable component group into an orderable one.");
                }
                else
                {
                    Ordered = true;
                }
            }
        }

        /// <summary>
        /// Same rule as MakeOrdered: the switch is one-way and only allowed while the group is
        /// empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void MakePermanent()
        {
            if (!Permanent)
            {
                if (Components.Any())
                {
                    throw new InvalidOperationException($"Cannot turn a non-permanent component group into a permanent one.");
                }
                else
                {
                    Permanent = true;
                }
            }

        }

        internal Func<Type, bool> TypeSelector
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => typeSelector;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set
            {
                typeSelector = value;
            }
        }

        public bool ActiveOnly
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => activeOnly;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set => activeOnly = value;
        }

        public bool Permanent
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => permanent;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set => permanent = value;
        }

        public bool Ordered
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => ordered;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set => ordered = value;
        }

        public object KeyObject
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => keyObject;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set => keyObject = value;
        }

        public World World
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => world;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set => world = value;
        }

        /// <summary>
        /// True exactly when a type selector was supplied; ComponentGroupTable ignores groups for
        /// which this is false.
        /// </summary>
        public bool HasHandlers
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => typeSelector != null;
        }

        /// <summary>
        /// Identifies a group by its key and its active-only flag.
        /// </summary>
        public struct Key
        {
            private bool activeOnly;
            private System.Collections.IStructuralEquatable keys;

            public class EqualityComparer : IEqualityComparer<Key>
            {
                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                public EqualityComparer()
                {
                }

                /// <summary>
                /// Keys are compared element by element. For example, two arrays with the same
                /// items in the same order are equal if activeOnly also matches.
                /// </summary>
                public bool Equals(Key x, Key y)
                {
                    return x.activeOnly == y.activeOnly
                        && System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(x.keys, y.keys);
                }

                public int GetHashCode(Key obj)
                {
                    unchecked
                    {
                        // Unchecked lets the multiply wrap instead of throwing. Example: a
                        // structural hash of 2 with activeOnly true gives (2*397)^1 = 795.
                        return (System.Collections.StructuralComparisons.StructuralEqualityComparer.GetHashCode(obj.keys) * 397) ^ obj.activeOnly.GetHashCode();
                    }
                }
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public Key(object key, bool activeOnly)
            {
                // A key that does not implement IStructuralEquatable is stored as null.
                keys = key as System.Collections.IStructuralEquatable;
                this.activeOnly = activeOnly;
            }
        }
    }
}
