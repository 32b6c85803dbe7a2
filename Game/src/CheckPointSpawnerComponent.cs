using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// A spawner of the enemy side that serves as the enemy faction's objective in checkpoint
    /// levels. The fight manager never ends the fight when it completes (see
    /// FightManagerComponent.EnemyFactionObjectiveCompleted).
    /// </summary>
    [Scriptable]
    class CheckPointSpawnerComponent : ObjectiveComponent
    {
    }
}
