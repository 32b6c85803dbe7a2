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
    public class ComponentGroup : IDisposable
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
        private Action<Component, ComponentGroup> membershipChanged;
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Key, ComponentGroup> created = new System.Collections.Concurrent.ConcurrentDictionary<Key, ComponentGroup>(new Key.EqualityComparer());

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal ComponentGroup(World world, Func<Type, bool> typeSelector, object key, ComponentGroupOptions options)
        {
            TypeSelector = typeSelector;
            ActiveOnly = options.HasFlag(ComponentGroupOptions.ActiveOnly);
            Permanent = options.HasFlag(ComponentGroupOptions.Permanent);
            Ordered = options.HasFlag(ComponentGroupOptions.Ordered);
            KeyObject = key;
            World = world;
            unorderedComponents = new UnorderedSet<Component>();
            Synchronizer = new Synchronizer(this);
        }

        /// <summary>
        /// The group of the components of all the types given (a type, its subtypes, or the
        /// implementers of an interface): one group for the same types, so a system that makes its
        /// group on each read (IComponentSystem.Group) hands its world the same one, which the
        /// world takes in (World.TakeInGroup) and fills.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ComponentGroup Create(params Type[] types)
        {
            return created.GetOrAdd(new Key(types, false), key => new ComponentGroup(null, type => types.All(t => t.IsAssignableFrom(type)), types, ComponentGroupOptions.None));
        }

        /// <summary>
        /// The world takes the group in for the system that owns it: it starts empty there.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void TakeIn(World world, object owner)
        {
            Clear();
            World = world;
            Owner = owner;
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
                    components = components.Where(component => component.Active);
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
            // An active-only group takes the component once it is active; a component already
            // in the group is not added twice.
            if (ActiveOnly && !component.Active)
                return;
            if (!unorderedComponents.Add(component))
                return;

            // With no subscriber the delegate field is null, so the call is skipped rather than
            // throwing.
            if (componentAdded != null)
            {
                componentAdded(component, this);
            }
            OnMembershipChanged(component, ComponentGroupEvent.Added);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void OnComponentRemoved(Component component)
        {
            if (!unorderedComponents.Remove(component))
                return;

            if (componentRemoved != null)
            {
                componentRemoved(component, this);
            }
            OnMembershipChanged(component, ComponentGroupEvent.Removed);
        }

        /// <summary>
        /// MembershipChanged is raised with Event telling what happened to the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnMembershipChanged(Component component, ComponentGroupEvent evt)
        {
            ComponentGroupEvent previous = Event;
            Event = evt;
            if (membershipChanged != null)
                membershipChanged(component, this);
            Event = previous;
        }

        /// <summary>
        /// Calls the action on each component of the group, as the group stands when called.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void ForEach(Action<Component, ComponentGroup> action)
        {
            foreach (Component component in Components.ToArray())
                action(component, this);
        }

        /// <summary>
        /// The component joins the group (an active-only group takes it once it is active).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(Component component)
        {
            OnComponentAdded(component);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Remove(Component component)
        {
            OnComponentRemoved(component);
        }

        /// <summary>
        /// True while the component is in the group.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Includes(Component component)
        {
            return unorderedComponents.Contains(component);
        }

        /// <summary>
        /// The group leaves its world: it is emptied and the world's tables drop it.
        /// </summary>
        void IDisposable.Dispose()
        {
            Clear();
            membershipChanged = null;
            World?.OnComponentGroupDisposed(this);
        }

        /// <summary>
        /// An active-only group follows a change of the component's active state.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void UpdateMembership(Component component)
        {
            if (!ActiveOnly)
                return;
            if (component.Active)
                OnComponentAdded(component);
            else
                OnComponentRemoved(component);
        }

        /// <summary>
        /// Empties the group; the removed events are not raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void Clear()
        {
            unorderedComponents.Clear();
        }

        public IEnumerable<Component> Components
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                // An ordered group gives its components in scene order, as the tree stands when it
                // is read: objects move, so the order is not kept between reads.
                return Ordered ? unorderedComponents.OrderBy(component => component, new GameObject.ComponentSceneOrderComparer()) : (IEnumerable<Component>)unorderedComponents;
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
        /// Raised when a component joins or leaves the group; Event says which, while it is raised.
        /// </summary>
        public event Action<Component, ComponentGroup> MembershipChanged
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            add => membershipChanged += value;
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            remove => membershipChanged -= value;
        }

        /// <summary>
        /// What happens to the component that MembershipChanged is raised for.
        /// </summary>
        public ComponentGroupEvent Event { get; private set; }

        /// <summary>
        /// The system the group is of, once its world has taken it in; else null.
        /// </summary>
        public object Owner { get; private set; }

        /// <summary>
        /// Runs the calls made for the group's members one at a time.
        /// </summary>
        public Synchronizer Synchronizer { get; private set; }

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

    /// <summary>
    /// What a change of a group's membership is (ComponentGroup.Event).
    /// </summary>
    public enum ComponentGroupEvent
    {
        None,
        Added,
        Removed,
    }

    /// <summary>
    /// How a group keeps its components.
    /// </summary>
    [Flags]
    public enum ComponentGroupOptions
    {
        None = 0,
        /// <summary>
        /// Only the components that are active.
        /// </summary>
        ActiveOnly = 1,
        /// <summary>
        /// Filled with the world's components when made.
        /// </summary>
        Permanent = 2,
        /// <summary>
        /// Kept in scene order.
        /// </summary>
        Ordered = 4,
    }
}
