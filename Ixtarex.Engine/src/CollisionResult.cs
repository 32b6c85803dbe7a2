using System;

namespace Ixtarex.Engine
{
    public struct CollisionResult
    {
        /// <summary>
        /// The native rigid body that reported the contact, and the native physics object it
        /// touched (zero for none).
        /// </summary>
        public IntPtr RigidBody;
        public IntPtr PhysicsObject;
        public float SeparatingVelocity;
        public int MaterialId;

        /// <summary>
        /// Runs before the first access to a static member. Creating a default value does not
        /// trigger it.
        /// </summary>
        static CollisionResult()
        {
        }
    }
}
