/*
 * Extends the base destructible with physics parts: OnStart collects the child rigid bodies,
 * including inactive ones, and the ragdoll wind component after the base start, and activation
 * switches that wind off before the base activation runs.
 */
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;


namespace Game
{
    [Component("Objects/Physics Destructible", false)]
    [Scriptable]
    class PhysicsDestructibleComponent : DestructibleComponent, IFastAccess
    {
        /// <summary>
        /// Write-only; it stores three quarters of the given value, so 2 becomes 1.5.
        /// </summary>
        public float ImpulseMultiplier { set { this.impulseMultiplier = value * 0.75f; } }
        
        protected override void OnCreate()
        {
            base.OnCreate();
        }
        
        public override void OnStart()
        {
            base.OnStart();
            rigidBodies = GameObject.GetComponentsInChildren<RigidBodyComponent>(true).ToList();
            ragdollWind = GameObject.FindComponent<RagdollWindComponent>(true);
        }
        
        public override void OnPhysicsUpdate()
        {
            base.OnPhysicsUpdate();
        }

        [Scriptable]
        public override void ActivateDestructible(Vector3 impulseDirection)
        {
            // Requires OnStart to have run and found a RagdollWindComponent, since this
            // dereferences it unchecked.
            ragdollWind.Enabled = false;
            base.ActivateDestructible(impulseDirection);
        }

        private float impulseMultiplier = 0f;

        private List<RigidBodyComponent> rigidBodies = null;

        private RagdollWindComponent ragdollWind = null;
    }
}
