using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Game.Util;

namespace Game
{
    [Component("Meta/Meta", false)]
    public class MetaComponent : Component, IFastAccess
    {
        /// <summary>
        /// Kept only until the first MetaDatabaseChanged call; both that handler and OnDestroy
        /// unsubscribe and then set it to null.
        /// </summary>
        private GameDatabase gameDatabase;
        private GearDataComponent gearData;
        private OutfitDataComponent _outfitDataComponent;
        private OutfitDataComponent outfitDataComponent { [MethodImpl(MethodImplOptions.NoInlining)] get { return _outfitDataComponent; } }
        private Dictionary<Stats.Type, float> battleRatingStatsTypeWeight;
        private Dictionary<GearStatsType, float> battleRatingGearStatsTypeWeight;
        private Dictionary<OutfitStatsType, float> battleRatingOutfitStatsTypeWeight;
        private Dictionary<GearSetData.Type, float> battleRatingGearSetWeight;
        private float battleRatingDPSWeight;
        private float battleRatingEHPWeight;


        /// <summary>
        /// The meta tables are read from the game's database file (the definition's GameDatabase)
        /// once it has loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            gameDatabase = GameObject.GetComponent<GameDatabase>(true);
            metaDatabaseLoader = new DatabaseLoader();
            metaDatabaseLoader.Load(gameDatabase.ServerDatabasePath, World);
            gameDatabase.OnDatabaseChanged += MetaDatabaseChanged;
        }

        /// <summary>
        /// The null check covers the case where MetaDatabaseChanged already unsubscribed and
        /// cleared gameDatabase, so the handler is never removed twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            if (gameDatabase != null)
            {
                gameDatabase.OnDatabaseChanged -= MetaDatabaseChanged;
                gameDatabase = null;
            }
        }

        /// <summary>
        /// Runs once: it drains the loader, then looks up the outfit component, then detaches
        /// itself, so later database changes trigger no reload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MetaDatabaseChanged(Database database)
        {
            // Waits until the loader has finished loading.
            metaDatabaseLoader.EnsureLoaded();
            // The heroes' experience table: a row a star, its Star column then a level a column.
            Database.Table xpTable = metaDatabaseLoader.Database.FindTable("HeroXp");
            Xp = new List<Array<int>>();
            for (int row = 0; xpTable != null && row < xpTable.RowCount; ++row)
                Xp.Add(new Array<int> { Elems = Enumerable.Range(1, xpTable.ColumnCount - 1).Select(column => xpTable[row, column].ToValue<int>()).Where(xp => xp > 0).ToList() });
            EvolutionCosts = DatabaseArrays.LoadArrayFromDB<List<EvolutionCostData>, EvolutionCostData>(metaDatabaseLoader.Database, "EvolutionCosts");
            // The heroes' power-up cost in gold, laid out as the experience table; the power-up
            // experience tables are read by name as the heroes name them (GetPowerUpXp).
            Database.Table powerUpCostTable = metaDatabaseLoader.Database.FindTable("PowerUpCost");
            PowerUpCost = new List<Array<int>>();
            for (int row = 0; powerUpCostTable != null && row < powerUpCostTable.RowCount; ++row)
                PowerUpCost.Add(new Array<int> { Elems = Enumerable.Range(1, powerUpCostTable.ColumnCount - 1).Select(column => powerUpCostTable[row, column].ToValue<int>()).Where(cost => cost > 0).ToList() });
            PowerUpXpTables = new Dictionary<string, List<MinMax>>();
            PlayerLevels = DatabaseArrays.LoadArrayFromDB<List<PlayerLevel>, PlayerLevel>(metaDatabaseLoader.Database, "PlayerLevels");
            // The wallet's currencies and energies, by id.
            Currencies = DatabaseArrays.LoadArrayFromDB<List<Currency>, Currency>(metaDatabaseLoader.Database, "Currencies").ToDictionary(currency => currency.Id);
            Energies = DatabaseArrays.LoadArrayFromDB<List<Energy>, Energy>(metaDatabaseLoader.Database, "Energies").ToDictionary(energy => energy.Id);
            UpgradesTable = metaDatabaseLoader.Database.GetData<InventoryUpgrades>(typeof(InventoryUpgrades)).ToList();

            // Looked up only after loading finishes, so the field stays null until the first
            // database change.
            _outfitDataComponent = GameObject.GetComponent<OutfitDataComponent>();

            // Removing the handler inside its own call keeps it from running again; clearing the
            // field keeps OnDestroy from unsubscribing a second time.
            gameDatabase.OnDatabaseChanged -= MetaDatabaseChanged;
            gameDatabase = null;
        }
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadGooglePlayGifts()
        {
        }

        public class ShopCategory
        {
            public string Id
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }
            public string LocId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }
            public string Icon
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }
        }
        private List<ShopCategory> shopCategories;
        /// <summary>
        /// Returns the stored list itself, not a copy, so changes made by callers alter the
        /// component's data.
        /// </summary>
        public List<ShopCategory> ShopCategories
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return shopCategories; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { shopCategories = value; }
        }
        
        
        private Dictionary<string, Currency> Currencies { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The definition of the currency of that id; null when there is none.
        /// </summary>
        public Currency GetCurrency(string id)
        {
            Currency currency;
            return Currencies != null && id != null && Currencies.TryGetValue(id, out currency) ? currency : null;
        }
        /// <summary>
        /// Builds a new list on every read from each Currency.Id, not from the dictionary keys. The
        /// order follows dictionary enumeration, which is not guaranteed. Throws while Currencies
        /// is null.
        /// </summary>
        public List<string> CurrencyTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var currencyTypes = new List<string>();
                foreach (var c in Currencies.Values)
                {
                    currencyTypes.Add(c.Id);
                }
                return currencyTypes;
            }
        }
        private Dictionary<string, Energy> Energies { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Follows the same rules as CurrencyTypes: a fresh list on every read, built from
        /// Energy.Id, with no guaranteed order, and it throws while Energies is null.
        /// </summary>
        public List<string> EnergyTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var energyTypes = new List<string>();
                foreach (var c in Energies.Values)
                {
                    energyTypes.Add(c.Id);
                }
                return energyTypes;
            }
        }
        private List<PlayerLevel> PlayerLevels { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<InventoryUpgrades> UpgradesTable { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The bonus the inventory upgrades of that type grant at the player's upgrade levels (by
        /// upgrade name): the bonuses of each upgrade's steps up to its level.
        /// </summary>
        public int GetInventoryUpgradeBonus(string type, Dictionary<string, int> upgradeLevels)
        {
            int bonus = 0;
            int level;
            foreach (InventoryUpgrades upgrade in UpgradesTable ?? new List<InventoryUpgrades>())
            {
                if (upgrade.Type == type && upgrade.InventoryUpgradeTable != null && upgradeLevels != null && upgradeLevels.TryGetValue(upgrade.Name, out level))
                    bonus += upgrade.InventoryUpgradeTable.Where(row => row.UpgradeLevel <= level).Sum(row => row.Bonus);
            }
            return bonus;
        }
        private List<Array<int>> GearXpTable { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<Array<int>> GearPowerUpXp { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<Array<int>> GearPowerUpCost { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<Array<int>> GearPowerUpCostOld { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<float> GearPowerUpChance { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<Array<int>> Xp { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The experience a hero of that star needs at that (zero-based) level to reach the next:
        /// the Xp table holds a row a star, from star 0, and a column a level; 0 at the last level
        /// of its row or without a row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHeroXpToNextLevel(int star, int level)
        {
            return Xp != null && star >= 0 && star < Xp.Count && level >= 0 && level < Xp[star].Count ? Xp[star][level] : 0;
        }

        /// <summary>
        /// The last (zero-based) level a hero of that star reaches: the number of levels its row of
        /// the Xp table leads through, 0 without a row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHeroMaxLevel(int star)
        {
            return Xp != null && star >= 0 && star < Xp.Count ? Xp[star].Count : 0;
        }

        /// <summary>
        /// The player level of that (zero-based) row of the PlayerLevels table; the index itself
        /// without such a row.
        /// </summary>
        public int GetPlayerLevel(int index)
        {
            return PlayerLevels != null && index >= 0 && index < PlayerLevels.Count ? PlayerLevels[index].Level : index;
        }

        /// <summary>
        /// The experience the player needs at that (zero-based) row of the PlayerLevels table to
        /// reach the next; 0 without such a row.
        /// </summary>
        public int GetPlayerXpToNextLevel(int index)
        {
            return PlayerLevels != null && index >= 0 && index < PlayerLevels.Count ? PlayerLevels[index].ExpToNextLevel : 0;
        }

        /// <summary>
        /// The rewards of the PlayerLevels rows from first up to, not including, last, in order.
        /// </summary>
        public List<LevelRewardData> GetPlayerLevelAllRewards(int first, int last)
        {
            var rewards = new List<LevelRewardData>();
            for (int i = System.Math.Max(first, 0); PlayerLevels != null && i < last && i < PlayerLevels.Count; i++)
            {
                if (PlayerLevels[i].Rewards != null)
                    rewards.AddRange(PlayerLevels[i].Rewards);
            }
            return rewards;
        }

        /// <summary>
        /// The cost of evolving a hero to that zero-based star (the EvolutionCosts row of that
        /// one-based star); null when there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EvolutionCostData GetEvolutionCost(int zeroBasedStar)
        {
            return EvolutionCosts == null ? null : EvolutionCosts.Find(cost => cost.Star == zeroBasedStar + 1);
        }

        /// <summary>
        /// The gold a power-up of a hero of that star at that (zero-based) level costs: the
        /// PowerUpCost table holds a row a star and a column a level, as the Xp table; -1 without
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHeroPowerUpCost(int star, int level)
        {
            return PowerUpCost != null && star >= 0 && star < PowerUpCost.Count && level >= 0 && level < PowerUpCost[star].Count ? PowerUpCost[star][level] : -1;
        }

        /// <summary>
        /// The experience a material hero of that star gives a power-up by the power-up table its
        /// hero names (the meta table of that name: a row a star, from star 0, with its Min and
        /// Max): a roll from Min to Max; 0 without a table or a row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPowerUpXp(string table, int star)
        {
            List<MinMax> rows;
            if (string.IsNullOrEmpty(table) || PowerUpXpTables == null)
                return 0;
            if (!PowerUpXpTables.TryGetValue(table, out rows))
                PowerUpXpTables[table] = rows = DatabaseArrays.LoadArrayFromDB<List<MinMax>, MinMax>(metaDatabaseLoader.Database, table);
            return star >= 0 && star < rows.Count ? GameRandom.NonDeterministic.Next(rows[star].Min, rows[star].Max + 1) : 0;
        }
        private List<Array<int>> SagaXp { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private Dictionary<string, List<MinMax>> PowerUpXpTables { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<Array<int>> PowerUpCost { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<EvolutionCostData> EvolutionCosts { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<GearReward> GooglePlayGifts { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<ElixirLabData> ElixirLabTable { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<ElixirRecipeData> ElixirRecipes { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<ChaosOrbCost> ChaosOrbUseCost { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private int ChaosOrbGearRequirementsMinLevel { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private DatabaseLoader metaDatabaseLoader;
        
        #region IFastAccess implementation
        /// <summary>
        /// Maps a (level, token) pair to the case number used in SetFastValue, so the two must stay
        /// in step.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // An unmapped pair throws KeyNotFoundException, a mapped index outside 0 to 18 is
            // ignored, and a value of the wrong type throws InvalidCastException.
            switch (__FastAccessMap[new FastTokenKey(level, token)])
            {
                case 0:
                    Currencies = (Dictionary<string, Currency>)value;
                    break;
                case 1:
                    Energies = (Dictionary<string, Energy>)value;
                    break;
                case 2:
                    PlayerLevels = (List<PlayerLevel>)value;
                    break;
                case 3:
                    UpgradesTable = (List<InventoryUpgrades>)value;
                    break;
                case 4:
                    GearXpTable = (List<Array<int>>)value;
                    break;
                case 5:
                    GearPowerUpXp = (List<Array<int>>)value;
                    break;
                case 6:
                    GearPowerUpCost = (List<Array<int>>)value;
                    break;
                case 7:
                    GearPowerUpCostOld = (List<Array<int>>)value;
                    break;
                case 8:
                    GearPowerUpChance = (List<float>)value;
                    break;
                case 9:
                    Xp = (List<Array<int>>)value;
                    break;
                case 10:
                    SagaXp = (List<Array<int>>)value;
                    break;
                case 11:
                    PowerUpXpTables = (Dictionary<string, List<MinMax>>)value;
                    break;
                case 12:
                    PowerUpCost = (List<Array<int>>)value;
                    break;
                case 13:
                    EvolutionCosts = (List<EvolutionCostData>)value;
                    break;
                case 14:
                    GooglePlayGifts = (List<GearReward>)value;
                    break;
                case 15:
                    ElixirLabTable = (List<ElixirLabData>)value;
                    break;
                case 16:
                    ElixirRecipes = (List<ElixirRecipeData>)value;
                    break;
                case 17:
                    ChaosOrbUseCost = (List<ChaosOrbCost>)value;
                    break;
                // This is an unboxing, so value must be a boxed int; a boxed long or short fails
                // the cast.
                case 18:
                    ChaosOrbGearRequirementsMinLevel = (int)value;
                    break;
            }
        }
        #endregion
    }
}
