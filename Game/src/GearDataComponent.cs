using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Game.Util;

namespace Game
{
	[Component("Meta", false)]
	public class GearDataComponent : Component, IFastAccess
	{
		private List<GearSetData> gearSets;
		public List<GearSetData> GearSets { get { return gearSets; } }

		private List<GearStatsDefinition> gearStats;
		public List<GearStatsDefinition> GearStats { get { return gearStats; } }

		private List<Rarity> rarities;
		public List<Rarity> Rarities { get { return rarities; } }

		private List<GearRemovalPrice> removalCostList;
		public List<GearRemovalPrice> RemovalCostList { get { return removalCostList; } }

		private List<GearPriceTableData> sellPriceList;
		public List<GearPriceTableData> SellPriceList { get { return sellPriceList; } }

		private List<LevelSubStatsData> levelNumSubStats;
		public List<LevelSubStatsData> LevelNumSubStats { get { return levelNumSubStats; } }

		private List<GearSlot> gearSlots;
		public List<GearSlot> GearSlots { get { return gearSlots; } }

		private List<GearStarCostMultiplier> gearStarCostMultiplier;
		private List<GearRarityCostMultiplier> gearRarityCostMultiplier;
		private List<GearSetCostMultiplier> gearSetCostMultiplier;
		private float allGearCostMultiplier;
		private List<GearSellPrice> gearSellPriceCategories;
		public List<GearSellPrice> SellPriceCategories { get { return gearSellPriceCategories; } }
		private List<InventoryLimit> maxInventory;

		private Dictionary<GearSetData.Type, List<GearSetEffect>> gearSetEffects;

		private List<SubStatsData2> allSubStatsData;

		private Dictionary<string, GearTable> gearTables;

		private DatabaseLoader gearDatabaseLoader;

		// Method is called when the component is created
		protected override void OnCreate()
		{
			Log.Info("GearDataComponent component create");

			gearDatabaseLoader = new DatabaseLoader();
			gearDatabaseLoader.TablesChanged += GearDatabaseChanged;
			// Loading is asynchronous, so every list stays null until GearDatabaseChanged runs. A
			// failed load is only logged and leaves them null.
			gearDatabaseLoader.Load("Gear", World);

			Log.Info("GearDataComponent component create complete");
		}

		// Method is called when the component is destroyed, can do cleanup here
		protected override void OnDestroy()
		{

			// These null checks cover a destroy that happens before loading has finished.
			if (gearSets != null)
			{
				gearSets.Clear();
			}

			if (gearStats != null)
			{
				gearStats.Clear();
			}
		}

		private void GearDatabaseChanged(Database database)
		{
			// A null database leaves every list as it was.
			if (database != null)
			{
				rarities = database.GetData<Rarity>(typeof(Rarity)).ToList();
				SortValueComparer<Rarity> rarityComparer = new SortValueComparer<Rarity>();
				// Rarities are kept in comparer order rather than database order.
				rarities.Sort(rarityComparer);

				gearStats = database.GetData<GearStatsDefinition>(typeof(GearStatsDefinition)).ToList();

				// Gear sets are the rows of the gear set table. Without any set, gearSets
				// and all the cost multipliers keep their previous values, which are null on the
				// first load.
				List<GearSetData> setRows = database.GetData<GearSetData>(typeof(GearSetData)).ToList();

				if (setRows.Count != 0)
				{
					gearSets = setRows;
					// All three multiplier tables are ordered by their key (star, rarity, set), so readers can rely on
					// that order.
					gearStarCostMultiplier = database.GetData<GearStarCostMultiplier>(typeof(GearStarCostMultiplier)).OrderBy(x => x.Star).ToList();

					gearRarityCostMultiplier = database.GetData<GearRarityCostMultiplier>(typeof(GearRarityCostMultiplier)).OrderBy(x => x.Rarity).ToList();
					gearSetCostMultiplier = database.GetData<GearSetCostMultiplier>(typeof(GearSetCostMultiplier)).OrderBy(x => x.GearSet).ToList();

					GameConstants gameConstants = GameObject.GetComponent<GameConstants>();

					// GameConstants must be available by the time the data arrives.
					allGearCostMultiplier = gameConstants.StarCostMultiplierForAll;
				}

				removalCostList = database.GetData<GearRemovalPrice>(typeof(GearRemovalPrice)).ToList();
				sellPriceList = database.GetData<GearPriceTableData>(typeof(GearPriceTableData)).ToList();
				gearSellPriceCategories = database.GetData<GearSellPrice>(typeof(GearSellPrice)).ToList();
				maxInventory = database.GetData<InventoryLimit>(typeof(InventoryLimit)).ToList();

				// Effects are grouped by set type. A type with no effects has no key, so look it
				// up with TryGetValue, because the indexer throws for a missing key.
				gearSetEffects = database.GetData<GearSetEffect>(typeof(GearSetEffect)).GroupBy(x => x.GearSetType).ToDictionary(g => g.Key, g => g.ToList());

				levelNumSubStats = database.GetData<LevelSubStatsData>(typeof(LevelSubStatsData)).ToList();
				// Sorted ascending by Level. For example, rows 5, 1, 3 become 1, 3, 5.
				levelNumSubStats.Sort((x, y) => x.Level.CompareTo(y.Level));

				allSubStatsData = database.GetData<SubStatsData2>(typeof(SubStatsData2)).ToList();

				gearSlots = database.GetData<GearSlot>(typeof(GearSlot)).ToList();

				gearTables = database.GetTable<GearTable>();
			}
		}

		#region Player Interactions

		/// <summary>
		/// Puts a copy of the gear in the local player's gear inventory (the profile's AddGear) and
		/// gives the copy back: a shop drop (onDrop) or a rolled gear (isRolled) is added the same way.
		/// A gear past the inventory limit is refused: null, nothing added.
		/// </summary>
		public GearInstance AddGearToGearInventory(GearInstance gear, bool onDrop = false, bool isRolled = false)
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			if (profile != null && profile.IsGearInventoryFull())
			{
				Log.Warning("AddGearToGearInventory: the gear inventory is full (" + profile.MaxGear + ")");
				return null;
			}
			GearInstance inst = (GearInstance)gear.Clone();
			if (profile != null)
				profile.AddGear(inst);
			return inst;
		}

		/// <summary>
		/// The value of the inventory limits table's row of that key (0 when it has none or before
		/// the tables are loaded).
		/// </summary>
		public int GetInventoryLimit(string key)
		{
			InventoryLimit limit = maxInventory == null ? null : maxInventory.Find(l => l.Key == key);
			return limit == null ? 0 : limit.Value;
		}

		/// <summary>
		/// The gear's id in the analytics: its set, slot and rarity, joined by '_' as the gear reward
		/// ids name them (null for no gear).
		/// </summary>
		public static string TrackingIdFromGearInstance(GearInstance gear)
		{
			return gear == null ? null : string.Join("_", gear.GearSetType, gear.SlotIndex, gear.RarityType);
		}

		public void UpgradeGear(GearInstance ri)
		{
		}

		public void UpgradeMainStats(GearInstance gear)
		{
		}

		public void UpgradeSubStats(GearInstance gear, SubStats stats)
		{
		}

		/// <summary>
		/// The set bonus rows of that set for that number of pieces worn; empty when it has none
		/// or before the tables are loaded.
		/// </summary>
		public List<GearSetEffect> GetGearSetEffects(GearSetData.Type gearSetType, int numGear)
		{
			List<GearSetEffect> effects;
			if (gearSetEffects == null || !gearSetEffects.TryGetValue(gearSetType, out effects))
				return new List<GearSetEffect>();
			return effects.Where(e => e.NumGear == numGear).ToList();
		}

		/// <summary>
		/// The gear table's row of that gear id; false when it has none or before the tables are loaded.
		/// </summary>
		public bool TryGetGearTable(string gearId, out GearTable gear)
		{
			gear = null;
			return gearTables != null && gearId != null && gearTables.TryGetValue(gearId, out gear);
		}

		/// <summary>
		/// The gear table's row of that gear id (null when it has none).
		/// </summary>
		public GearTable GetGear(string gearId)
		{
			GearTable gear;
			TryGetGearTable(gearId, out gear);
			return gear;
		}

		#endregion

		#region Helper Functions
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (__FastAccessMap[new FastTokenKey(token, level)])
			{

			}
		}

		// define FastAccess tokens and mappings
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
		};
		#endregion
	}
}
