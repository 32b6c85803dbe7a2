/*
 * Keeps the IBounded components found under this component's GameObject registered with PvsManager
 * as dynamic objects of one visible-set type, and can mirror them in two lists: one of all of them
 * and one of those currently Active. OnStart allocates the lists, registers the components already
 * present and subscribes to the object's child add and remove events. Each event leads to
 * OnComponentAdded or OnComponentRemoved, which update the lists, hook or unhook StatusChanged and
 * register or unregister with PvsManager. StatusChanged moves a component in or out of the active
 * list, and OnStop unsubscribes and unregisters.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{

    public class VisibleSetDynamicCull: Component, IFastAccess
    {
        /// <summary>
        /// NoCache keeps no lists and, when chosen, detaches the sub components from PvsManager.
        /// StaticCache keeps the lists only through add, remove and status events. DynamicCache
        /// does the same and also lets OnUpdate rebuild the lists while the cache is dirty.
        /// </summary>
        public enum BoundedCacheBehavior
        {
            NoCache,
            StaticCache,
            DynamicCache,
        }

        #region Properties

        /// <summary>
        /// The visible-set type that every registration with PvsManager uses; it starts as Static.
        /// </summary>
        private PvsManager.VisibleSetObjectType type = PvsManager.VisibleSetObjectType.Static;
        public PvsManager.VisibleSetObjectType Type
        {
            set 
            {
                // An equal value returns early, so the walk over all sub components runs only on a
                // real change.
                if (type != value) 
                {
                    type = value;
                    // Before OnStart there is nothing to re-register; InitComponentCache registers
                    // with whatever type is set by then.
                    if (Started)
                    {
                        GameObject.ForEachSubComponent<IBounded>(SetObjectVisibility, ComponentPickerType.All);
                    }
                }
            }
        }

        private BoundedCacheBehavior componentCacheBehavior = BoundedCacheBehavior.DynamicCache;
        public BoundedCacheBehavior ComponentCacheBehavior 
        { 
            // A change to NoCache nulls both lists and detaches every sub IBounded from
            // PvsManager.
            set
            {
                if (componentCacheBehavior == value)
                    return;
                
                componentCacheBehavior = value;

                // Only NoCache acts at once; switching to StaticCache or DynamicCache just stores
                // the value.
                if (componentCacheBehavior == BoundedCacheBehavior.NoCache) 
                {
                    CleanComponentCache ();
                }
            } 
        }

        /// <summary>
        /// Hands out the list itself, not a copy. It is null before OnStart and after a switch to
        /// NoCache, and it changes as components are added, removed or toggled.
        /// </summary>
        public List<IBounded> ActiveBoundedComponents
        {
            get { return boundedActiveComponentsCache; }
        }

        /// <summary>
        /// Starts true, so the first OnUpdate under DynamicCache fills the lists that
        /// InitComponentCache leaves empty.
        /// </summary>
        bool componentCacheDirty = true;

        List<IBounded> boundedComponentsCache;
        List<IBounded> boundedActiveComponentsCache;

        #endregion

        #region Public API

        /// <summary>
        /// Returns early unless the behavior is DynamicCache and the cache is dirty; the rebuild
        /// clears the flag, so later updates return early.
        /// </summary>
        public override void OnUpdate()
        {
            // Update dynamic component cache
            if (componentCacheBehavior != BoundedCacheBehavior.DynamicCache || !componentCacheDirty)
                return;

            // Both lists are emptied first, so entries left from earlier events are not kept twice
            // by the walk below.
            boundedComponentsCache.Clear ();
            boundedActiveComponentsCache.Clear ();

            GameObject.ForEachSubComponent<IBounded>(delegate(Component x)
            {
                boundedComponentsCache.Add((IBounded)x);
                // Example: three IBounded children, one of them inactive, give three entries in
                // boundedComponentsCache and two in boundedActiveComponentsCache.
                if (((IBounded)x).Active)
                {
                    boundedActiveComponentsCache.Add((IBounded)x);
                }
            }, ComponentPickerType.All);

            componentCacheDirty = false;


        }
        #endregion

        /// <summary>
        /// Starting, the component takes the IBounded components already under its object and
        /// follows those added and removed.
        /// </summary>
        public override void OnStart()
        {
            // The lists exist before the handlers are subscribed, so an add or remove event that
            // arrives later finds them allocated.
            InitComponentCache();
            GameObject.AnyChildComponentAdded += GameObject_AnyChildComponentAdded;
            GameObject.AnyChildComponentRemoved += GameObject_AnyChildComponentRemoved;
            GameObject.AnyChildGameObjectAdded += GameObject_AnyChildGameObjectAdded;
            GameObject.AnyChildGameObjectRemoved += GameObject_AnyChildGameObjectRemoved;
        }

        public override void OnStop()
        {
            GameObject.AnyChildComponentAdded -= GameObject_AnyChildComponentAdded;
            GameObject.AnyChildComponentRemoved -= GameObject_AnyChildComponentRemoved;
            GameObject.AnyChildGameObjectAdded -= GameObject_AnyChildGameObjectAdded;
            GameObject.AnyChildGameObjectRemoved -= GameObject_AnyChildGameObjectRemoved;
            // Every IBounded sub component is detached from PvsManager only after the child events
            // are no longer handled.
            GameObject.ForEachSubComponent<IBounded>(RemoveObjectVisibility, ComponentPickerType.All);
        }

        #region Private/Internal API

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitComponentCache()
        {
            // Both lists are allocated whatever the cache behavior. The walk below only registers
            // with PvsManager and adds nothing to these lists.
            boundedComponentsCache = new List<IBounded>();
            boundedActiveComponentsCache = new List<IBounded>();

            // Since this might've been added as part of a prefab, make sure it is 
            // properly setup to cull other objects which are already in the visible set
            GameObject.ForEachSubComponent<IBounded>(SetObjectVisibility, ComponentPickerType.All);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CleanComponentCache()
        {
            // Each list is checked for null, so a second call, or a call before OnStart, does not
            // throw on the lists.
            if (boundedComponentsCache != null) {
                boundedComponentsCache.Clear ();
                boundedComponentsCache = null;
            }
            if (boundedActiveComponentsCache != null) {
                boundedActiveComponentsCache.Clear ();
                boundedActiveComponentsCache = null;
            }
            
            GameObject.ForEachSubComponent<IBounded>(RemoveObjectVisibility, ComponentPickerType.All);

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GameObject_AnyChildGameObjectAdded(object sender, GameObjectListItemArgs e)
        {
            // The sender is cast to GameObject and its IBounded sub components are registered; the
            // event args are not read. A sender that isn't a GameObject throws
            // InvalidCastException.
            GameObject gameObject = (GameObject)sender;
            gameObject.ForEachSubComponent<IBounded>(OnComponentAdded, ComponentPickerType.All);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GameObject_AnyChildGameObjectRemoved(object sender, GameObjectListItemArgs e)
        {
            // Mirrors the add handler: each IBounded sub component of the sender goes through
            // OnComponentRemoved.
            GameObject gameObject = (GameObject)sender;
            gameObject.ForEachSubComponent<IBounded>(OnComponentRemoved, ComponentPickerType.All);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GameObject_AnyChildComponentAdded(object sender, ComponentListItemArgs e)
        {
            OnComponentAdded(e.Component);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GameObject_AnyChildComponentRemoved(object sender, ComponentListItemArgs e)
        {
            OnComponentRemoved(e.Component);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnComponentAdded(Component c)
        {
            // Components that are not IBounded are ignored entirely: no list change, no
            // StatusChanged hook and no PvsManager call.
            if (c is IBounded) {
                // Under NoCache the lists are null, so they are skipped, but the hooking and the
                // registration below still happen.
                if (componentCacheBehavior != BoundedCacheBehavior.NoCache) {
                    boundedComponentsCache.Add ((IBounded)c);


                    if (((IBounded)c).Active) {
                        boundedActiveComponentsCache.Add (((IBounded)c));
                    }
                }

                // Track any (in)activation events
                HookActiveChangedEvent (c);

                // Attach to the engine visibility system 
                PvsManager.Instance.SetDynamicObjectVisibility (c as IBounded, type);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnComponentRemoved(Component c)
        {
            if (c is IBounded) {
                if (componentCacheBehavior != BoundedCacheBehavior.NoCache) {
                    boundedComponentsCache.Remove ((IBounded)c);
                    // A component is taken out of the active list only while it is Active, since
                    // only then does the add path put it there.
                    if (((IBounded)c).Active) {
                        boundedActiveComponentsCache.Remove (((IBounded)c));
                    }
                }

                // Don't track (in)activations anymore
                UnhookActiveChangedEvent (c);

                // Detach from the engine visibility system 
                PvsManager.Instance.RemoveDynamicObject (c as IBounded);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HookActiveChangedEvent(Component c)
        {
            c.StatusChanged += ComponentOnStatusChanged;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UnhookActiveChangedEvent(Component c)
        {
            c.StatusChanged -= ComponentOnStatusChanged;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ComponentOnStatusChanged(object sender, Component.StatusChangedArgs e)
        {
            // OnComponentAdded hooks this handler only on IBounded components, so the casts of the
            // sender to IBounded below hold for those.
            Component senderComponent = (Component)sender;

            // Under NoCache the lists are null, and a status change alters nothing here.
            if (componentCacheBehavior != BoundedCacheBehavior.NoCache) {
                // The component's Active value after the change picks the direction: true adds it
                // to the active list, false removes it.
                if (((IBounded)senderComponent).Active) {
                    boundedActiveComponentsCache.Add (((IBounded)senderComponent));
                } else {
                    boundedActiveComponentsCache.Remove (((IBounded)senderComponent));
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetObjectVisibility(Component x)
        {
            // Used as the ForEachSubComponent callback. It reads the current type field, so a
            // later Type change re-registers through this same method.
            PvsManager.Instance.SetDynamicObjectVisibility (x as IBounded, type);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RemoveObjectVisibility(Component x)
        {
            // The callback that detaches sub components in OnStop and CleanComponentCache.
            PvsManager.Instance.RemoveDynamicObject (x as IBounded);
        }

        #endregion
    }
}
