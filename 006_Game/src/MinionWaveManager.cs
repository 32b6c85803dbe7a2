using System.Linq;

using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Tells the pawns of a level's waves (its WaveComponents) from its other characters.
    /// </summary>
    class MinionWaveManager
    {
        private readonly World world;

        public MinionWaveManager(World world)
        {
            this.world = world;
        }

        /// <summary>
        /// True when one of the level's waves spawned the object and still tracks it.
        /// </summary>
        public bool IsMinionFromAnyWave(GameObject pawn)
        {
            return world.Root.GetComponentsInChildren<WaveComponent>(true).Any(wave => wave.HasPawn(pawn));
        }
    }
}
