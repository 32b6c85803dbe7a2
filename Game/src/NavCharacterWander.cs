using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// The wandering of a character around the point it was spawned at; the AI goes back there
    /// (BT_Action_FindSpawnPoint).
    /// </summary>
    [Scriptable]
    [Component("AI/Nav Character Wander", false)]
    class NavCharacterWander : Component
    {
        /// <summary>
        /// The object the character was spawned at (set by its spawner or template).
        /// </summary>
        public GameObject SpawnPoint { get; set; }

        public GameObject GetSpawnPoint()
        {
            return SpawnPoint;
        }
    }
}
