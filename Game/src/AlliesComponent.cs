using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Marks a character fighting on the player's side (the balance sliders' allies).
    /// </summary>
    [Component("Character/Allies", false)]
    class AlliesComponent : Component
    {
    }

    /// <summary>
    /// Marks a character fighting against the player (the balance sliders' enemies).
    /// </summary>
    [Component("Character/Enemy", false)]
    class EnemyComponent : Component
    {
    }
}
