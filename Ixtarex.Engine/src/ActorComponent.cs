using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Collections;

namespace Ixtarex.Engine
{
    /// <summary>
    /// ActorComponent is used to assign a "role" (by use of the "RoleComponent") to a specific game object, but does not do the actual animation.
    ///         In order to animate, the game object must be able to "host" the role. The way the ActorComponent works is that, instead of using the transform of our 
    ///         game object, we use the transform of the game object defined by the role. At each update, Actor will "copy" the transform of the default 
    ///         object (the so called "Role") in our transform, effectively actually animating our game object. This complicated system is here to allow 
    ///         as much flexibility as possible... For most regular cases, we will just generate a GameObject with an ActorComponent, and the composer will 
    ///         automatically create two children: the default object and the role we chose. We should be setting up the role options in the actor, and then actually 
    ///         create a look alike object that will follow the same hierarchy of the Role.
    ///         
    ///         In the default mode, the default's to red when using an actor is that the default object's transform is discarded and overridden at 
    ///         each frame by our transform. This means that both defaults children and the Role object basically become just "helpers" - they don't do visible things
    ///         per se. All the work is actually performed by us. There is another mode in which we actually "bind" to the Role object's children in order to get 
    ///         animations. How to turn this mode ON is written in the RoleComponent help. 
    /// </summary>
    [Component("Animation/Actor", false)]
    [Scriptable]
    public class ActorComponent : Component
    {
        /// <summary>
        /// The role's GameObject is reparented under this actor when assigned.
        /// </summary>
        private RoleComponent role;

        #region animation stuff
        private bool animateChildPosition = false;
        /// <summary>
        /// Gets or sets a value indicating whether child position
        /// will be animated.
        /// </summary>
        public bool AnimateChildPosition
        {
            set
            {
                animateChildPosition = value;
            }
        }

        private bool animateChildRotation = false;
        /// <summary>
        /// Gets or sets a value indicating whether child rotation
        /// will be animated.
        /// </summary>
        public bool AnimateChildRotation
        {
            set
            {
                animateChildRotation = value;
            }
        }

        private bool animateChildScale = false;
        /// <summary>
        /// Gets or sets a value indicating whether child scale
        /// will be animated.
        /// </summary>
        public bool AnimateChildScale
        {
            set
            {
                animateChildScale = value;
            }
        }

        private bool animateAtFirstFrameOnly = false;
        /// <summary>
        /// Gets or sets a value indicating whether the animation will
        /// be performed only at the first frame of the animation.
        /// </summary>
        public bool AnimateAtFirstFrameOnly
        {
            set
            {
                animateAtFirstFrameOnly = value;
            }
        }
        #endregion

        #region Event declarations
        public class RoleChangedEventArgs : EventArgs
        {
            public readonly ActorComponent Actor;

            public RoleChangedEventArgs(ActorComponent actor)
            {
                this.Actor = actor;
            }
        }
        /// <summary>
        /// Fired when the the role is changed
        /// </summary>
        public event EventHandler<RoleChangedEventArgs> RoleChangedEvent;

        public static readonly RoutedEvent<ActorActivatedEventArgs> ActorActivatedEvent = new RoutedEvent<ActorActivatedEventArgs>("Actor Activated");
        public static readonly RoutedEvent<ActorDeactivatedEventArgs> ActorDeactivatedEvent = new RoutedEvent<ActorDeactivatedEventArgs>("Actor Deactivated");
        #endregion

        /// <summary>
        /// Gets or sets the role used by this Actor.
        /// </summary>
        public RoleComponent Role
        {
            set
            {
                // old is captured now because role only changes when the deferred action runs.
                RoleComponent old = role;
                Action action = () =>
                {
                    // The previous role's object is hidden before it is replaced.
                    if(role != null)
                        role.GameObject.Hide();

                    role = value;
                    Animate();

                    if(role != null)
                    {
                        role.GameObject.Parent = this.GameObject;

                        role.GameObject.Show();
                        // OnRoleDestroyed drops all bindings when the new role is destroyed.
                        role.DestroyEvent += OnRoleDestroyed;
                        UpdateBindings();
                    }

                    // Second raise, after the role has actually changed.
                    if(RoleChangedEvent != null)
                        RoleChangedEvent(this, new RoleChangedEventArgs(this));
                };

                // First raise happens at once, while role still holds the old value, even when the
                // value is unchanged.
                if(RoleChangedEvent != null)
                    RoleChangedEvent(this, new RoleChangedEventArgs(this));

                // if role is different, mark for invoking later
                if(old != value)
                {
                    // The change is deferred until the next activation when not paused and applied
                    // at once when paused. Between the set and the action, role keeps its old
                    // value.
                    if(!Paused)
                        this.DelayUntilNextActivate(action);
                    else
                        action();
                }
            }
        }


        #region messages

        /// <summary>
        /// Ended also by derived classes. This ensures animations happen
        /// after everything else has been updated.
        /// </summary>
        public override void OnPostUpdate()
        {
            // Runs in post-update so the copied transforms reflect this frame's role updates.
            Animate();
        }

        /// <summary>
        /// Performs the animation process.
        /// </summary>
        public void Animate()
        {
            // do not animate when first update was not made - concerns serialization.
            if(role == null || !firstUpdateMade)
                return;

            // this is how an object will be animated...
            if(role != null && role.GameObject != null)
            {
                // Only local position, rotation and scale selected by the AnimateChild flags are
                // copied from the role; unselected parts keep their own values.
                if(animateChildPosition)
                    GameObject.LocalPosition = role.GameObject.LocalPosition;

                if(animateChildRotation)
                    GameObject.LocalRotation = role.GameObject.LocalRotation;
                if(animateChildScale)
                    GameObject.LocalScale = role.GameObject.LocalScale;
            }
        }

        protected override void OnDestroy()
        {
            // Unsubscribes before clearing so the destroyed role no longer calls back into this
            // actor.
            if(role != null)
            {
                role.DestroyEvent -= OnRoleDestroyed;
                Role = null;
            }
        }
        #endregion

        #region Activation
        private bool firstUpdateMade = false;
        private Action pendingRoleChange;

        /// <summary>
        /// Whether the actor's world is paused.
        /// </summary>
        private bool Paused
        {
            get { return World.Paused; }
        }

        /// <summary>
        /// The action runs at the next activation (OnActivate).
        /// </summary>
        private void DelayUntilNextActivate(Action action)
        {
            pendingRoleChange = action;
        }

        /// <summary>
        /// Whether the child is under the parent, at any depth.
        /// </summary>
        private static bool IsChildOf(GameObject child, GameObject parent)
        {
            return child.Parents.Contains(parent);
        }

        /// <summary>
        /// Called when the Actor is activated.
        /// </summary>
        public override void OnActivate()
        {
            base.OnActivate();
            // A role change made while not paused waits for this activation.
            var roleChange = pendingRoleChange;
            pendingRoleChange = null;
            roleChange?.Invoke();
            // The routed event is raised after base activation completes.
            this.RaiseEvent(ActorActivatedEvent, new ActorActivatedEventArgs(this));
        }

        /// <summary>
        /// Called when the Actor is deactivated.
        /// </summary>
        public override void OnDeactivate()
        {
            base.OnDeactivate();
            this.RaiseEvent(ActorDeactivatedEvent, new ActorDeactivatedEventArgs(this));
        }

        #endregion

        #region Binding management
        /// <summary>
        /// Adds a binding mapping for a specific source -target pair.
        /// </summary>
        /// <param name="source">The source binding game object.</param>
        /// <param name="target">The target binding game object.</param>
        private void Bind(GameObject source, GameObject target)
        {
            // bindings must be non-null here, or Add throws.
            bindings.Add(new Tuple<GameObject, GameObject>(source, target));
        }

        /// <summary>
        /// Bindings allow player animations to run directly on agent's hierarchy. If bindings are used, then agents visible components
        /// must be unchecked manually from the composites in order to allow proper visibility for some nodes, controlled by animation.
        /// 
        /// </summary>
        private void UpdateBindings()
        {
            // Collects bindings from this actor and each actor up the ActorComponent chain into a
            // fresh list that replaces the field at the end.
            List<Tuple<GameObject, GameObject>> bindings = new List<Tuple<GameObject, GameObject>>();

            ActorComponent actor = this;

            while(actor != null)
            {
                if(actor.role != null)
                {
                    // Stops the walk when this object is a child of the role object, leaving only
                    // the bindings gathered so far.
                    GameObject roleObject = actor.role.GameObject;

                    // avoid creating bindings to a peer
                    if(IsChildOf(GameObject, roleObject))
                        break;

                    // create bindings for all inherited roles
                    if(actor.bindings != null)
                    {
                        // If several bindings share a source name, the first one wins.
                        Dictionary<string, GameObject> bindingMap = new Dictionary<string, GameObject>();

                        foreach(Tuple<GameObject, GameObject> binding in actor.bindings)
                        {
                            if(!bindingMap.ContainsKey(binding.Item1.Name))
                                bindingMap.Add(binding.Item1.Name, binding.Item2);
                        }
                        // Picks inactive objects too. An object qualifies when the role object has
                        // a child of the same name and its parent's name is a binding source.
                        // ToDictionary throws if two selected entries share a name, including one
                        // object that carries several components.
                        Dictionary<string, GameObject> childrenByNames = GameObject.GetComponentsInChildren<Component>(true).
                            Where(c => c.GameObject != GameObject && roleObject.Find(c.GameObject.Name) != null && c.GameObject.Parent != null).
                            Where(c => bindingMap.ContainsKey(c.GameObject.Parent.Name)).
                            Select(c => c.GameObject).ToDictionary(k => k.Name, k => k);

                        foreach(KeyValuePair<string, GameObject> item in childrenByNames)
                        {
                            if(bindingMap.ContainsKey(item.Value.Parent.Name))
                                Bind(bindingMap[item.Value.Parent.Name], item.Value);
                        }

                        Update();
                        bindings.AddRange(actor.bindings);
                    }
                }

                // Walks up until no further ActorComponent is found.
                actor = actor.ActorComponent;
            }

            this.bindings = bindings;
        }
        /// <summary>
        /// Annihilates any bindings with the destroyed role, meaning nothing will be animated, and the bindings become invalid.
        /// </summary>
        private void OnRoleDestroyed(Component role)
        {
            // After this, UpdateBindings and Bind need bindings rebuilt before use.
            this.bindings = null;
        }

        List<Tuple<GameObject, GameObject>> bindings;
        #endregion
    }

    public class ActorActivatedEventArgs : RoutedEventArgs
    {
        public readonly ActorComponent Actor;

        public ActorActivatedEventArgs(ActorComponent actor)
        {
            Actor = actor;
        }
    }

    public class ActorDeactivatedEventArgs : RoutedEventArgs
    {
        public readonly ActorComponent Actor;

        public ActorDeactivatedEventArgs(ActorComponent actor)
        {
            Actor = actor;
        }
    }
}
