/*
 * Runs the LoopingSpawnerComponents found on its GameObject one at a time, ordered by Order.
 * OnStart flags the first to wake, SwitchSpawner stops the current spawner and wakes the next, and
 * StopSpawner stops them all.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    [ScriptableAttribute]
    [Component("Gameplay/Encounter/Looping Spawner Group", false)]
    class LoopingSpawnersGroupComponent : Component
    {

        List<LoopingSpawnerComponent> spawners;

        int currentSpawnerIndex;

        public override void OnStart()
        {
            base.OnStart();

            var foundSpawners = GameObject.FindComponents<LoopingSpawnerComponent>();
            spawners = foundSpawners.OrderBy(x => x.Order).ToList();

            if (spawners.Count > 0)
            {
                spawners[0].ShouldWakeUp = true;
            }
        }

        [Scriptable]
        public void SwitchSpawner()
        {
            if (spawners.Count == 0)
                return;

            spawners[currentSpawnerIndex].StopSpawn();
            // Wraps round-robin; with three spawners, index 2 goes to 0.
            currentSpawnerIndex = (currentSpawnerIndex + 1) % spawners.Count;
            spawners[currentSpawnerIndex].WakeUp();
        }

        [Scriptable]
        public void StopSpawner()
        {
            if (spawners.Count == 0)
                return;
            spawners.ForEach(x=> x.StopSpawn());
        }
    }
}
