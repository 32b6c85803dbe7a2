using Ixtarex.Sequences;
using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A component reference stored as owner, type and id so it can be looked up later.
    /// </summary>
    public struct UnresolvedComponent : IUnresolvedReference
    {
        public int Id;

        public Type ComponentType;
        public UnresolvedGameObject Owner;

        public UnresolvedComponent(Component component)
        {
            this.Owner = new UnresolvedGameObject(component.GameObject);
            // The id is taken from the component's World.
            this.Id = component.World.Id;
            this.ComponentType = component.GetType();
        }

        public UnresolvedComponent(UnresolvedGameObject owner, Type componentType, int id)
        {
            this.Owner = owner;
            this.Id = id;
            this.ComponentType = componentType;
        }

        public bool Valid
        {
            get
            {
                // An id of 0 counts as unset, so a default instance is never valid. The owner must
                // have a World and a path.
                return (this.ComponentType != null && this.Owner.Valid && this.Id != 0);
            }
        }
    
        /// <summary>
        /// The component referred to: the first of its type on the resolved owner, when the owner
        /// is still in the world the reference was made in; null otherwise, or when the type is
        /// unknown.
        /// </summary>
        public Component Resolve()
        {
            if (!this.Valid)
                return null;
            GameObject owner = this.Owner.Resolve();
            if (owner == null || owner.World == null || owner.World.Id != this.Id)
                return null;
            Type type = this.ComponentType;
            return owner.FindComponent(component => type.IsInstanceOfType(component));
        }

        /// <summary>
        /// The component a remote call of that name, come from that channel, runs on: as
        /// Resolve(); a target that is gone is logged with the call and the channel.
        /// </summary>
        public Component Resolve(string name, IChannel source)
        {
            Component component = Resolve();
            if (component == null)
                Log.Debug("RPC " + name + (source != null ? " from channel " + source.Id : "") + ": no " + this.ComponentType?.Name + " at " + this.Owner.Path);
            return component;
        }

        /// <summary>
        /// The component referred to, found in the world of that manager: the same object there
        /// (by its path), when the reference was made in another world.
        /// </summary>
        public Component Resolve(SynchronizationComponent localManager)
        {
            World world = localManager?.World;
            if (world == null || !this.Valid)
                return null;
            if (world.Id == this.Id)
                return Resolve();
            return Resolve(world);
        }

        /// <summary>
        /// The component referred to, found in that world: the first of its type on the object at
        /// the owner's path there; null for no world.
        /// </summary>
        public Component Resolve(World world)
        {
            if (world == null || !this.Valid)
                return null;
            GameObject owner = new UnresolvedGameObject(world, this.Owner.Path).Resolve();
            Type type = this.ComponentType;
            return owner?.FindComponent(component => type.IsInstanceOfType(component));
        }
    }
}
