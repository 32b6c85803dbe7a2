using System.Collections.Generic;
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


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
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
        private List<Array<int>> GearXpTable { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<Array<int>> GearPowerUpXp { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<Array<int>> GearPowerUpCost { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<Array<int>> GearPowerUpCostOld { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<float> GearPowerUpChance { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        private List<Array<int>> Xp { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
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
