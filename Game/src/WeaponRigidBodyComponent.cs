using Ixtarex.Engine;
using Ixtarex.Engine.Physics;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{

/// <summary>
/// Rigidbody component that is added to weapon colliders. 
/// It was introduced to allow a workaround of the engine's collider restriction
/// @note Due to the current engine implementation the keyframe animations do not update the local transform of objects that are part of rigidbodies. pending engine review
/// The weapon system will use CheckpointRigidBody to move the collider to the desired position
/// </summary>
[Component("Character/WeaponRigidBody", false)]
class WeaponRigidBodyComponent : RigidBodyComponent, IBoneOverrideStatus
{
    float impulseMultiplier;
    public float ImpulseMultiplier
    {
        set
        {
            impulseMultiplier = value;
        }
    }

    [TemplateIgnore(true)]
    public bool ShouldOverride { get; private set; }

    /// <summary>
    /// The objects the weapon belongs to (its character, once that is a ragdoll).
    /// </summary>
    [TemplateIgnore(true)]
    public GameObject[] OwnerGameObjects { get; set; }

    /// <summary>
    /// True while a ragdoll handles the weapon's bodies (a RagdollComponent on its object).
    /// </summary>
    bool RagdollBoneHandler
    {
        get { return GameObject.GetComponent<RagdollComponent>() != null; }
    }

    /// <summary>
    /// The weapon's bodies: the engine makes one body of the colliders under the component.
    /// </summary>
    List<WeaponRigidBodyComponent> Bodies
    {
        get { return new List<WeaponRigidBodyComponent> { this }; }
    }

    void ForEachBody(Action<WeaponRigidBodyComponent> action)
    {
        Bodies.ForEach(action);
    }

    void ForEachCollider(Action<ColliderComponent> action)
    {
        foreach (var collider in Colliders.ToList())
            action(collider);
    }


    /// <summary>
    /// Physics updates run only while ShouldOverride is true.
    /// </summary>
    public override void OnPhysicsUpdate()
    {
        if (ShouldOverride == false)
            return;

        base.OnPhysicsUpdate();
    }

    /// <summary>
    /// This method will inform the physics component if it should behave like a kenematic body or not.
    /// </summary>
    /// <param name="active"></param>
    public void UpdateStatus(bool active)
    {
        // ShouldOverride is recorded even when the ragdoll handler returns early below.
        ShouldOverride = active;

        // The ragdoll bone handler needs set so much data onto the weapon rigid bodies ,
        // that even their disabling happens through it and the assignment made here would be overridden.
        if (this.RagdollBoneHandler)
            return;

        if (active)
        {
            // While active, the bodies are static and act as trigger volumes. While inactive, they
            // are kinematic and their colliders are solid.
            ForEachBody(x => x.Motion_private = MotionType.Static);
            ForEachBody(x => x.IsTrigger = true);
        }
        else
        {
            ForEachBody(x => x.Motion_private = MotionType.Keyframed);
            ForEachBody(x => x.IsTrigger = false);
        }


    }

    /// <summary>
    /// This method will set the death impulse onto the rigid bodies based on the max number of bodies.
    /// </summary>
    /// <param name="impulse"></param>
    /// <param name="numberOfRigidBodies"></param>
    public void ApplyDeathImpulse(Vector3 impulse, int numberOfRigidBodies)
    {
        ForEachCollider(x =>
        {
            // This replaces the filter with a single-layer mask, and it runs even when the impulse
            // is skipped below.
            x.CollisionFilterInfo = new FilterInfo { Layer = World.Physics.Layers.ToList().IndexOf("BotProjectiles") };
        });

        // Ignore if we have more than 2 rigid bodies.
        // This is a temporary hack until we know what to do with the weapon rigid body when the character is determinated.
        if (numberOfRigidBodies > 2)
            return;

        // Masking the low 8 bits means calls within the same 256 ms window share a seed and
        // therefore pick the same index.
        System.Random rnd = new System.Random((int)(Environment.TickCount & 0xffffff00));

        // Only this one body gets the impulse. With no bodies, Next(0) returns 0 and the loop does
        // not run.
        int randomIndex = rnd.Next(Bodies.Count);

        for (int i = 0; i < Bodies.Count; ++i)
        {
            if (i != randomIndex)
                continue;

            var body = Bodies[i];

            // Make the rigidbody dynamic without changing the outerBodyTransform.
            // Again this is a temporary fix until we know what to do with the weapon body during determination.
            body.Motion_private = MotionType.Dynamic;
            body.SyncFromGameObject();

            body.Mass = 1;
            body.LinearDamping = 0.1f;

            // Nothing is pushed until ImpulseMultiplier is set, because it defaults to 0.
            body.ApplyLinearImpulse(impulse * impulseMultiplier);
        }
    }

    /// <summary>
    /// This method will limit the force caused by the weapon.
    /// </summary>
    public override void OnPostUpdate()
    {
        ForEachBody(x =>
        {
            Vector3 linearVelocity = x.LinearVelocity;

            float velocity = linearVelocity.Length;

            // Speed is capped at 75. Above 100, every body is also made kinematic, so a speed of
            // 120 is clamped to 75 and all bodies stop simulating.
            if (velocity > 75.0f)
            {
                if (velocity > 100.0f)                    
                    ForEachBody(y => y.Motion_private = MotionType.Keyframed);

                x.LinearVelocity = Vector3.Normalize(linearVelocity) * 75.0f;
            }
        });
    }
}

/// <summary>
/// A unit's weapons: the rigid bodies of its main-hand and off-hand weapons.
/// </summary>
[Component("Character/Unit Weapon", false)]
class UnitWeaponComponent : Component
{
    public WeaponRigidBodyComponent main { get; set; }

    public WeaponRigidBodyComponent off { get; set; }
}
}
