using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The physics of one world as the world steps it: the world's physics component, and the
    /// contacts its bodies report during the step being taken.
    /// </summary>
    public class PhysicsCanvas
    {
        private readonly Ixtarex.Engine.World owner;
        private readonly List<CollisionResult> contacts = new List<CollisionResult>();

        internal PhysicsCanvas(Ixtarex.Engine.World owner, PhysicsComponent physics)
        {
            this.owner = owner;
            World = physics;
        }

        /// <summary>
        /// The physics component that simulates the world.
        /// </summary>
        public PhysicsComponent World { get; private set; }

        /// <summary>
        /// Set while the world that steps the canvas is being disposed.
        /// </summary>
        public bool IsDisposing { get { return owner.IsDisposing || owner.IsDisposed; } }

        /// <summary>
        /// Set once the native physics world is gone.
        /// </summary>
        public bool IsDisposed { get { return World.Destroyed || ((INativeReference)World).Self == System.IntPtr.Zero; } }

        internal void AddContact(CollisionResult contact)
        {
            lock (contacts)
                contacts.Add(contact);
        }

        /// <summary>
        /// The contacts reported since the last call; each is handed out once.
        /// </summary>
        public IEnumerable<CollisionResult> GetContacts()
        {
            lock (contacts)
            {
                var step = contacts.ToArray();
                contacts.Clear();
                return step;
            }
        }
    }
}
