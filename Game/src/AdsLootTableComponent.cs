/*
 * Holds the rows of the ads_loot_table table as a list of LootTableData, replaced as a whole each
 * time AdsLootTableDatabaseChanged is handed a database; the list stays null until then. On
 * destroy the handler is taken off the loader's TablesChanged event when a loader is set.
 */
using System.Collections.Generic;
using Game.Util;
using static Game.DatabaseArrays;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Game
{
    public class AdsLootTableComponent : Component, IFastAccess
    {
        List<LootTableData> lootTableDataList;
        public List<LootTableData> LootTableDataList { get { return lootTableDataList; } }

        DatabaseLoader adsLootTableDatabaseLoader;

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (adsLootTableDatabaseLoader != null)
            {
                adsLootTableDatabaseLoader.TablesChanged -= AdsLootTableDatabaseChanged;
            }
        }

        private void AdsLootTableDatabaseChanged(Ixtarex.Engine.Database database)
        {
            lootTableDataList = LoadArrayFromDB<List<LootTableData>, LootTableData>(database, "ads_loot_table");
        }

    }
}
