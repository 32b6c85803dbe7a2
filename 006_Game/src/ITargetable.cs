using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Something that skills, auto attacks and the AI can aim at: a character, a destructible or a
    /// revive tombstone. A targetable without health (the tombstone) gives null for Health.
    /// </summary>
    public interface ITargetable
    {
        GameObject GameObject { get; }
        TransformComponent Transform { get; }
        Vector3 Position { get; }
        HealthComponent Health { get; }
        bool IsDead { get; }

        /// <summary>
        /// The length (between its ends) and the width (its radius) of the target's collision
        /// capsule; 0 when its object has none.
        /// </summary>
        float CollisionCapsuleLength
        {
            get
            {
                CapsuleColliderComponent capsule = GameObject.GetComponent<CapsuleColliderComponent>(true);
                return capsule != null ? (capsule.End - capsule.Start).Length : 0f;
            }
        }

        float CollisionCapsuleWidth
        {
            get
            {
                CapsuleColliderComponent capsule = GameObject.GetComponent<CapsuleColliderComponent>(true);
                return capsule != null ? capsule.Radius : 0f;
            }
        }
    }
}
