/*
 * On start, fills both party spawner fields from their named objects and calls AutoSpawn on each;
 * only the player field's attribute sets lookInRootIfNotFound.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Util/Debug Spawner"), KeepInHeadlessMode(false)]
    class DebugSpawnerComponent : Component
    {
        [FromGameObjectByName(name: "Playground/Party_0", lookInRootIfNotFound: true)]
        private PlayerPartySpawnerComponent playerPartySpawner;

        [FromGameObjectByName(name: "Playground/Party_1")]
        private PlayerPartySpawnerComponent enemyPartySpawner;

        public override void OnStart()
        {
            base.OnStart();
            FromGameObjectByNameAttribute.Resolve(this);

            playerPartySpawner.AutoSpawn();
            enemyPartySpawner.AutoSpawn();
        }
    }
}
