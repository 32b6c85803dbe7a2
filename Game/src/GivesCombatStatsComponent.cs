using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Marks a character whose stats count in combat; the game database's base character, a model
    /// that never fights, has it removed.
    /// </summary>
    [Component("Character/GivesCombatStats", false)]
    public class GivesCombatStatsComponent : Component
    {
    }
}
