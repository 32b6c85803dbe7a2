using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// A spawner of pawn waves (WaveComponent, LoopingSpawnerComponent).
    /// </summary>
    internal interface IWave
    {
        /// <summary>
        /// True while a continuous spawner may spawn again: fewer pawns spawned than the cap,
        /// something to spawn and a spawn point or formation zone to spawn at. The count is kept
        /// within the cap when there is one (above zero).
        /// </summary>
        static bool CanContinuousSpawn(ref int numberOfPawnSpawned, int maximumNumberOfPawns, IList<KeyValuePair<WaveSpawnDescriptor, int>> spawnDescriptors, List<WaveSpawnPointComponent> waveSpawnPoints, List<WaveSpawnFormationZoneComponent> waveSpawnFormationZones)
        {
            if (maximumNumberOfPawns > 0 && numberOfPawnSpawned > maximumNumberOfPawns)
                numberOfPawnSpawned = maximumNumberOfPawns;

            bool hasPlace = (waveSpawnPoints != null && waveSpawnPoints.Count > 0) || (waveSpawnFormationZones != null && waveSpawnFormationZones.Count > 0);
            return numberOfPawnSpawned < maximumNumberOfPawns && spawnDescriptors != null && spawnDescriptors.Count > 0 && hasPlace;
        }
    }
}
