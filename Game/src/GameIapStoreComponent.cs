using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Game.Util;

namespace Game {
    internal class GameIapStoreComponent : IapStoreComponent, IFastAccess {
        public string mData;
        public string mSeed1;
        public string mSeed2;
        
        public override void OnStart() {
            base.OnStart();
            // OnStop removes this same handler, so keep the two calls paired. Otherwise a
            // component that is stopped and started again would handle StoreRefreshed more than
            // once.
            StoreRefreshed += IapStore_StoreRefreshed;
        }
        
        public override void OnStop() {
            base.OnStop();
            StoreRefreshed -= IapStore_StoreRefreshed;
        }

        /// <summary>
        /// Success when the store took the payment, Unknown when it did not. TryBuyItem below
        /// buys the same way and gives the caller no result.
        /// </summary>
        public async Task<ShopItem.BuyResult> BuyItem(string item, CancellationToken ct) {
            var buyResult = await base.BuyItem(item) ? ShopItem.BuyResult.Success : ShopItem.BuyResult.Unknown;
            return buyResult;
        }
        
        public async Task TryBuyItem(string item, CancellationToken ct)
        {
            await base.BuyItem(item);
        }
        
        public IEnumerable<Signature> GetKey(int i) {
            yield break;
        }
        
        private void IapStore_StoreRefreshed(object sender, StoreRefreshedArgs e) { }

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}

    /// <summary>
    /// Both lists stay null until the loader reports the database through
    /// AdsReplacementLootTableDatabaseChanged, so readers must handle null.
    /// </summary>
    public class AdsReplacementLootTableComponent : Component, IFastAccess {
        List<LootTableData> lootTableDataList_Mystical   = null;
        List<LootTableData> lootTableDataList_Common     = null;
        private DatabaseLoader adsReplacementLootTableDatabaseLoader;

        public List<LootTableData> LootTableDataList_Mystical {
            get {
                return lootTableDataList_Mystical;
            }
        }

        public List<LootTableData> LootTableDataList_Common {
            get {
                return lootTableDataList_Common;
            }
        }

        protected override void OnCreate() {
            base.OnCreate();
            adsReplacementLootTableDatabaseLoader = new DatabaseLoader();
            adsReplacementLootTableDatabaseLoader.TablesChanged += AdsReplacementLootTableDatabaseChanged;

            // The lookup waits for the player's profile to be loaded.
            World.AddHandler(ProfileComponent.ProfileLoaded, delegate {
                adsReplacementLootTableDatabaseLoader.Load("Meta/AdsReplacementLootTable", World);
            });
        }
        
        protected override void OnDestroy() {
            // The null check lets OnDestroy run after the loader was already cleared, or before
            // OnCreate created it.
            if (adsReplacementLootTableDatabaseLoader != null) {
                adsReplacementLootTableDatabaseLoader.TablesChanged -= AdsReplacementLootTableDatabaseChanged;
                adsReplacementLootTableDatabaseLoader.Dispose();
                adsReplacementLootTableDatabaseLoader = null;
            }
            base.OnDestroy();
        }

        private void AdsReplacementLootTableDatabaseChanged(Database database) {
            // Each change replaces both lists rather than merging into them.
            lootTableDataList_Mystical = adsReplacementLootTableDatabaseLoader.FirstOnlyLootTableDataFromLootTableId("AdsReplacementLootTable_Mystical");
            lootTableDataList_Common   = adsReplacementLootTableDatabaseLoader.FirstOnlyLootTableDataFromLootTableId("AdsReplacementLootTable_Common");
        }

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}

    /// <summary>
    /// Loot tables of a loader's database.
    /// </summary>
    public static class DatabaseLoaderLootTables
    {
        /// <summary>
        /// The loot rows of the table of that loot table id in the loader's database (empty when it
        /// has none), each of the kind its Type column names.
        /// </summary>
        public static List<LootTableData> FirstOnlyLootTableDataFromLootTableId(this DatabaseLoader loader, string lootTableId)
        {
            return DatabaseArrays.LoadArrayFromDB<List<LootTableData>, LootTableData>(loader.Database, lootTableId);
        }
    }
} // namespace Game
