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
    }
}
