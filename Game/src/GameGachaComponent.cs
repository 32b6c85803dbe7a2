/*
 * Reads gacha definitions from the gacha database's "Core/Gacha" rows into CustomGachas, attaches
 * to each a loot table and payments found by name, and runs summons against them. GachaComponent
 * loads that database once the player profile is loaded and rebuilds the list whenever its tables
 * change. StartGacha and BuyShardChampion each build a one-shot state object (GameStateGacha or
 * GameStateShard) whose Start charges, rolls and gives rewards synchronously, reporting through
 * StatusChanged. Exclusive summon events are turned into extra gachas by MapEventToGachaData,
 * BuildGachaLootTable and BuildGachaPayments, in that order, and appended to the same list. Each
 * player's per-gacha loot table step is kept in the profile under one dictionary key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Game.Util;

namespace Game
{
    /// <summary>
    /// One gacha as a "Core/Gacha" row or an exclusive summon event describes it, together with the
    /// loot table, sub tables and payments the component attaches after reading it.
    /// </summary>
    [Serializable]
    public class GachaData
    {
        /// <summary>
        /// Backing fields of the properties below; Id and GachaId both read and write id, so either
        /// one renames the gacha.
        /// </summary>
        private string id;
        private string debugName;
        private string paymentName;
        private string lootTableName;
        private int displayOrder;
        private bool displayIfNoCurrency;
        private string icon;
        private string description;
        private string dropRateDescription;
        private string titleId;
        private string tipId;
        private GachaTab tabId;
        private string image;
        private string frameColor;
        private string textColor;
        private int minStar;
        private int maxStar;
        private GachaGroup group;
        private bool downloadedImage;
        private string gameObject;
        /// <summary>
        /// The table GameStateGacha rolls; the gacha keeps this same object between summons, so
        /// each Roll happens on it. For event gachas BuildGachaLootTable replaces it with the table
        /// it builds.
        /// </summary>
        public LootTable LootTable;
        /// <summary>
        /// Filled only by BuildGachaLootTable: one single-entry, already rolled table for each ITEM
        /// drop entry, which is kept out of LootTable.
        /// </summary>
        public List<LootTable> SubLootTables;
        /// <summary>
        /// Chosen by StartGacha's paymentIdx; an index past the end, or a null list, throws there
        /// before anything is charged.
        /// </summary>
        public List<PaymentData> Payments;
        public string Id { get => id; set => id = value; }
        public string DebugName { get => debugName; set => debugName = value; }
        public string PaymentName { get => paymentName; set => paymentName = value; }
        public string LootTableName { get => lootTableName; set => lootTableName = value; }
        public int DisplayOrder { get => displayOrder; set => displayOrder = value; }
        public bool DisplayIfNoCurrency { get => displayIfNoCurrency; set => displayIfNoCurrency = value; }
        public string Icon { get => icon; set => icon = value; }
        public string Description { get => description; set => description = value; }
        public string DropRateDescription { get => dropRateDescription; set => dropRateDescription = value; }
        public string TitleId { get => titleId; set => titleId = value; }
        public string TipId { get => tipId; set => tipId = value; }
        public GachaTab TabId { get => tabId; set => tabId = value; }
        public string Image { get => image; set => image = value; }
        public string FrameColor { get => frameColor; set => frameColor = value; }
        public string TextColor { get => textColor; set => textColor = value; }
        public int MinStar { get => minStar; set => minStar = value; }
        public int MaxStar { get => maxStar; set => maxStar = value; }
        public GachaGroup Group { get => group; set => group = value; }
        public bool DownloadedImage { get => downloadedImage; set => downloadedImage = value; }
        public string GameObject { get => gameObject; set => gameObject = value; }

        /// <summary>
        /// What a gacha sells: summons, or a champion's shards.
        /// </summary>
        public enum GachaFeatureType
        {
            Normal,
            Shard,
        }

        /// <summary>
        /// The gacha's id (Id).
        /// </summary>
        public string GachaId { get => id; set => id = value; }

        /// <summary>
        /// The server's function id of the gacha (the key of its last results and free summon
        /// history), its loot container's item id, the seconds between its free summons (0: none)
        /// and what it sells.
        /// </summary>
        public string GachaFunction { get; set; }
        public string LootName { get; set; }

        /// <summary>
        /// A gacha's last results as the profile hands them to the GachaComponent: the server's x
        /// and y of them, and the champions they gave.
        /// </summary>
        public class LootItemData
        {
            public int x;
            public int y;
            public List<ChampionData> champions;
        }
        public int CooldownTime { get; set; }
        public GachaFeatureType FeatureType { get; set; }
    }
    
    /// <summary>
    /// One way to pay for a summon: GameStateGacha checks and deducts only the primary currency and
    /// amount, and rolls Quantity times, counting 0 or less as one roll.
    /// </summary>
    public class PaymentData {
        private string primaryCurrencyId;
        private int primaryCurrencyQty;
        private string secondaryCurrencyId;
        private int secondaryCurrencyQty;
        private int quantity;
        
        public string PrimaryCurrencyId  { get => primaryCurrencyId; set => primaryCurrencyId = value; }
        public int PrimaryCurrencyQty  { get => primaryCurrencyQty; set => primaryCurrencyQty = value; }
        public string SecondaryCurrencyId  { get => secondaryCurrencyId; set => secondaryCurrencyId = value; }
        public int SecondaryCurrencyQty  { get => secondaryCurrencyQty; set => secondaryCurrencyQty = value; }
        public int Quantity  { get => quantity; set => quantity = value; }
    }
    
    /// <summary>
    /// Built anew for each StatusChanged a summon raises and passed to the caller's callback.
    /// </summary>
    public class GachaUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        private GachaStatus subStatus;
        private List<IRewardData> rewardsData;

        public GachaStatus SubStatus {
            get => subStatus;
            set => subStatus = value;
        }
        /// <summary>
        /// The gacha's answer is still coming (the request was only sent).
        /// </summary>
        public bool IsLoading { get; set; }
        /// <summary>
        /// First throws on an empty list, for example after NotEnoughCurrency, when the summon
        /// leaves its rewards list empty; on a null list it throws too.
        /// </summary>
        public IRewardData RewardData => rewardsData.First();
        public List<IRewardData> RewardsData {
            get => rewardsData;
            set => rewardsData = value;
        }
    }

    [Component("Meta/Gacha", false)]
    public partial class GachaComponent : Component, IFastAccess
    {
        /// <summary>
        /// Replaced by a new list each time CreateGachasFromDbs runs with a loaded database; after
        /// OnCreate it is never null.
        /// </summary>
        [TemplateIgnore(true)]
		public List<GachaData> CustomGachas;
        
        /// <summary>
        /// A gacha is visible when its Group shares at least one flag with this mask; by default
        /// Main, Favorite and Event are shown.
        /// </summary>
        private GachaGroup gachaGroupMask = GachaGroup.Main|GachaGroup.Favorite|GachaGroup.Event;
        /// <summary>
        /// Set in OnStart; StartGacha and DebugGacha query it, so neither works before OnStart.
        /// </summary>
        private GameDatabase gameDatabase;
        private DatabaseLoader gachaDatabaseLoader;
        private bool isEventLoaded;

        /// <summary>
        /// The gacha database (its loot tables); null before it is loaded.
        /// </summary>
        [TemplateIgnore(true)]
        public Database GachaDatabase { get { return gachaDatabaseLoader != null ? gachaDatabaseLoader.Database : null; } }

        [TemplateIgnore(true)]
        public GachaGroup GachaGroupMask {
            set => gachaGroupMask = value; }

        [TemplateIgnore(true)] 
        public GameDatabase GameDataBase { get => gameDatabase; private set => gameDatabase = value; }
        
        /// <summary>
        /// Debug command: doubles the gacha list and refreshes loot tables and payment names on
        /// every entry.
        /// </summary>
        [Debug("Gacha")]
        public static void DebugGacha()
        {
            var goComponent = GameApplication.Instance.GameDefinition.GetComponent<GachaComponent>(true);
            var random = new Random();
            // Each copy gets a random id and a "__Copy" suffix but not the source's LootTable,
            // Payments, sub tables, function or feature type. ToList builds all copies before the
            // first Add; adding to CustomGachas while the query still enumerates it would throw.
            foreach (var gData in (from custom in goComponent.CustomGachas
                                  let randomId = random.Next(0, Int32.MaxValue)
                                  select new GachaData()
                                  {
                                      Id = randomId.ToString(),
                                      DebugName = custom.DebugName +"__Copy",
                                      PaymentName = custom.PaymentName,
                                      Icon = custom.Icon,
                                      LootTableName = custom.LootTableName,
                                      DisplayOrder = custom.DisplayOrder,
                                      DisplayIfNoCurrency = custom.DisplayIfNoCurrency,
                                      Description = custom.Description,
                                      DropRateDescription = custom.DropRateDescription,
                                      TitleId = custom.TitleId,
                                      TipId = custom.TipId,
                                      TabId = custom.TabId,
                                      Image = custom.Image,
                                      FrameColor = custom.FrameColor,
                                      TextColor = custom.TextColor,
                                      MinStar = custom.MinStar,
                                      MaxStar = custom.MaxStar,
                                      Group = custom.Group,
                                      DownloadedImage = custom.DownloadedImage
                                  }).ToList())
            {
                goComponent.CustomGachas.Add(gData);
            }

            var gachas = goComponent.CustomGachas;

            // Walks originals and copies alike, looking up each loot table again by name in the
            // gacha database.
            for (var i = 0; i < gachas.Count; i++)
            {
                var item = gachas[i];
                item.LootTable = goComponent.FindLootTable(item.LootTableName);

                // Only entries still missing a PaymentName are looked up, by matching their Id to
                // the game database's "Value" column.
                if (item.PaymentName != null) continue;
                var db = goComponent.GameDataBase;
                var query = db.Select("PaymentName")
                    .From("Core/Gacha")
                    .Where("Value").Equal(item.Id)
                    .OrderBy("_rowId");
                
                item.PaymentName = query.ToResult("PaymentName");
            }
        }
		
        /// <summary>
        /// CreateGachasFromDbs runs here while there is no loader yet, so it only makes sure
        /// CustomGachas exists. TablesChanged is subscribed before Load can be called, and Load
        /// waits until the profile is loaded.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            CreateGachasFromDbs();
            
            gachaDatabaseLoader = new DatabaseLoader();
            gachaDatabaseLoader.TablesChanged += GachaDatabaseChanged;

            World.AddHandler(ProfileComponent.ProfileLoaded, (sender, args) =>
            {
                gachaDatabaseLoader.Load("Meta/Gacha", World);
            });
        }

        /// <summary>
        /// The game database must be set before AddExclusiveSummonEvent and before any summon,
        /// since both query it.
        /// </summary>
        public override void OnStart()
        {
            GameDataBase = GameDatabase.Instance;
            AddExclusiveSummonEvent(PlayerProfileComponent.Instance);
            PlayerProfileComponent.Instance.AddHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
            base.OnStart();
        }
        
        /// <summary>
        /// Drops the handler added in OnStart, so an unloaded profile no longer rebuilds the list.
        /// </summary>
        public override void OnStop()
        {
            PlayerProfileComponent.Instance.RemoveHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
            base.OnStop();
        }

        /// <summary>
        /// Unsubscribes before Dispose so the disposed loader can no longer call
        /// GachaDatabaseChanged; nulling it makes a second call do nothing.
        /// </summary>
        protected override void OnDestroy()
        {
            if (gachaDatabaseLoader != null)
            {
                gachaDatabaseLoader.TablesChanged -= GachaDatabaseChanged;
                gachaDatabaseLoader.Dispose();
                gachaDatabaseLoader = null;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Summons gacha gachaId with its payment paymentIdx. An unknown id is only traced and the
        /// callback is never called.
        /// </summary>
        public void StartGacha(PlayerProfileComponent playerProfile, string gachaId, int paymentIdx = 0, Action<GachaUserInterfaceRequestResponse> callback = null)
        {
            GameStateGacha gachaSequence = new GameStateGacha();

            var findGacha = CustomGachas.Find(item => item.Id == gachaId);
            if (findGacha == null)
            {
                System.Diagnostics.Trace.TraceError($"gacha: {gachaId} not found");
                return;
            }
            
            // Row 0 of the game database's "Core/Gacha" rows for this id, read as a GachaData; it
            // reaches the sequence as StateData.GachaData, while the loot table and payment come
            // from the list entry.
            var findDbGacha = GameDataBase.Select("*").From("Core/Gacha").Where("Value").Equal(gachaId).OrderBy("_rowId").ToObject<GachaData>(0);
            var paymentQuery = GameDataBase.Select("PaymentName").From("Core/Gacha").Where("Value").Equal(gachaId).OrderBy("_rowId");
            // Overwrites the entry's PaymentName with the game database's value on every summon.
            findGacha.PaymentName = paymentQuery.ToResult("PaymentName");
            
            gachaSequence.Id = gachaId;
            gachaSequence.StateData.Id = gachaId;
            // Subscribed before Start because Start raises every status inside the call; a handler
            // added after it would miss them. RewardsData is the sequence's own list, so the
            // response shows the rewards given so far.
            gachaSequence.StatusChanged += delegate (object sender, GachaStatusChangedArgs args)
            {
                var response = new GachaUserInterfaceRequestResponse();
                response.SubStatus = (GachaStatus)args.Status;
                response.RewardsData = gachaSequence.RewardsData;

                callback?.Invoke(response);
            };

            gachaSequence.StateData.GachaData = findDbGacha;
            gachaSequence.StateData.GachaDataList = CustomGachas;
            gachaSequence.StateData.LootTable = findGacha.LootTable;
            // Payments[paymentIdx] throws when paymentIdx is out of range or Payments is null.
            gachaSequence.StateData.PaymentData = findGacha.Payments[paymentIdx];
            gachaSequence.Component = this;
            gachaSequence.Start();
        }

        /// <summary>
        /// Buys the shards of championId; the champion id is the loot table name GameStateShard
        /// looks up. playerProfile is not passed on: the state uses
        /// PlayerProfileComponent.Instance.
        /// </summary>
        public void BuyShardChampion(PlayerProfileComponent playerProfile, string championId, Action<GachaUserInterfaceRequestResponse> callback = null) 
        {
           
            GameStateShard gachaSequence = new GameStateShard();

            gachaSequence.Id = "2";
            
            gachaSequence.StatusChanged += delegate (object sender, GachaStatusChangedArgs args) {
                    var response = new GachaUserInterfaceRequestResponse();
                    response.SubStatus = (GachaStatus)args.Status;
                    // On ServerError RewardData is still null, so the callback gets a list holding
                    // one null.
                    response.RewardsData = new List<IRewardData> { gachaSequence.RewardData };

                    callback?.Invoke(response);
            };
            
            gachaSequence.StateData.ChampionId = championId;
            
            gachaSequence.Component = this;
            gachaSequence.Start();
        }

        /// <summary>
        /// Refreshes the loot tables of the gachas now listed, then rebuilds the list from the
        /// changed rows.
        /// </summary>
        private void GachaDatabaseChanged(Database database)
        {
            for (int i = 0; i < CustomGachas.Count; i++)
            {
                var gacha = CustomGachas[i];
                gacha.LootTable = FindLootTable(gacha.LootTableName);
            }

            CreateGachasFromDbs();
        }

        private void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
        {
            CreateGachasFromDbs();
        }

        /// <summary>
        /// Rebuilds the gachas from the gacha database's "Core/Gacha" rows, each a GachaData whose
        /// properties its columns set, with its loot table found by name and its payments read from
        /// the table its PaymentName names (one PaymentData a row). Before the database is
        /// loaded the list is only made to exist.
        /// </summary>
        private void CreateGachasFromDbs()
        {
            // Returns early until the profile-triggered Load has produced a database.
            Database database = gachaDatabaseLoader != null ? gachaDatabaseLoader.Database : null;
            if (database == null)
            {
                // Keeps the current list (events added earlier included), or creates an empty one.
                CustomGachas = CustomGachas ?? new List<GachaData>();
                return;
            }
            // Gachas added to the old list, such as those from AddExclusiveSummonEvent, are not
            // carried over unless a row describes them; code that kept the old list, like a
            // running summon's GachaDataList, keeps the old objects.
            CustomGachas = new List<GachaData>();
            foreach (var entry in database.Entries("Core/Gacha"))
            {
                GachaData gacha = entry.As<GachaData>();
                // Rows that cannot be read as a GachaData are skipped.
                if (gacha == null)
                    continue;
                gacha.LootTable = FindLootTable(gacha.LootTableName);
                gacha.Payments = DatabaseArrays.LoadArrayFromDB<List<PaymentData>, PaymentData>(database, gacha.PaymentName);
                CustomGachas.Add(gacha);
            }
        }

        /// <summary>
        /// The gacha of that id; null when there is none.
        /// </summary>
        public GachaData GetGacha(string gachaId)
        {
            // With duplicate ids, Find returns the first in list order.
            return CustomGachas == null ? null : CustomGachas.Find(item => item.Id == gachaId);
        }

        /// <summary>
        /// The gachas of the groups the component shows (GachaGroupMask), for that player.
        /// </summary>
        public List<GachaData> GetVisibleGacha(PlayerProfileComponent profile)
        {
            // Example: a gacha of group Event passes the default mask, while a gacha whose Group
            // is 0 never passes any mask.
            return CustomGachas == null ? new List<GachaData>() : CustomGachas.FindAll(item => (item.Group & gachaGroupMask) != 0);
        }

        /// <summary>
        /// Profile key holding one dictionary that maps a gacha id (or champion id) to its loot
        /// table index.
        /// </summary>
        private const string LootTableIndexesKey = "GachaLootTableIndexes";

        /// <summary>
        /// The player's step in that gacha (a champion's shard gacha by the champion id): the index
        /// of the loot table its next summon uses, kept in the profile; 0 at first.
        /// </summary>
        public int GetLootTableCurrentIndex(PlayerProfileComponent profile, GachaData gd)
        {
            return GetLootTableIndex(profile, gd.Id);
        }

        /// <summary>
        /// Reads the stored dictionary, or starts one when the profile has none, writes index + 1
        /// for this id and stores the whole dictionary back, which a new dictionary needs. Example:
        /// an id never summoned reads 0 and is saved as 1.
        /// </summary>
        public void IncreaseLootTableIndex(PlayerProfileComponent profile, GachaData gd)
        {
            Dictionary<string, int> indexes = profile.Get<Dictionary<string, int>>(LootTableIndexesKey) ?? new Dictionary<string, int>();
            indexes[gd.Id ?? string.Empty] = GetLootTableIndex(profile, gd.Id) + 1;
            profile.Set(LootTableIndexesKey, indexes);
        }

        /// <summary>
        /// Same stored index, read from the singleton profile.
        /// </summary>
        public int GetPlayerCurrentGachaLevel(GachaData gd)
        {
            return GetLootTableIndex(PlayerProfileComponent.Instance, gd.Id);
        }

        /// <summary>
        /// Champion shard gachas are keyed by champion id in the same dictionary.
        /// </summary>
        public int GetPlayerCurrentGachaLevel(string championId)
        {
            return GetLootTableIndex(PlayerProfileComponent.Instance, championId);
        }

        /// <summary>
        /// The free-summon state of each visible gacha, as the profile last set it from the server.
        /// </summary>
        public List<GachaHistoryInfo> FreeGachaHistory { get; private set; } = new List<GachaHistoryInfo>();

        /// <summary>
        /// A null history is kept as an empty list, so readers never see null.
        /// </summary>
        public void SetFreeGachaHistory(List<GachaHistoryInfo> history)
        {
            FreeGachaHistory = history ?? new List<GachaHistoryInfo>();
        }

        /// <summary>
        /// The last results of each visible gacha, as the profile last set them from the server.
        /// </summary>
        public List<LootItem> LastGachaRewards { get; private set; } = new List<LootItem>();

        /// <summary>
        /// A null list is kept as an empty list.
        /// </summary>
        public void SetLastGachaRewards(List<LootItem> rewards)
        {
            LastGachaRewards = rewards ?? new List<LootItem>();
        }

        /// <summary>
        /// Forgets the last pull's results, so that they reflect only the next pull.
        /// </summary>
        public void ClearLatestPulledGachaLookupInfo()
        {
            LastGachaRewards = new List<LootItem>();
        }

        /// <summary>
        /// A null profile, no stored dictionary or no entry for the id all give 0. A null id is
        /// looked up as the empty string, the same key IncreaseLootTableIndex writes for it.
        /// </summary>
        private static int GetLootTableIndex(PlayerProfileComponent profile, string id)
        {
            Dictionary<string, int> indexes = profile == null ? null : profile.Get<Dictionary<string, int>>(LootTableIndexesKey);
            int index;
            return indexes != null && indexes.TryGetValue(id ?? string.Empty, out index) ? index : 0;
        }

        /// <summary>
        /// The gacha database's loot table of that name: the rows of the table of that name, each of
        /// the kind its Type column names; empty before the database is loaded.
        /// </summary>
        internal LootTable FindLootTable(string name)
        {
            // A new table on every call, so each caller rolls its own object.
            LootTable lootTable = new LootTable { Name = name };
            foreach (LootTableData data in DatabaseArrays.LoadArrayFromDB<List<LootTableData>, LootTableData>(gachaDatabaseLoader != null ? gachaDatabaseLoader.Database : null, name))
                lootTable.Add(data);
            return lootTable;
        }

        #region Exclusive Summons

        /// <summary>
        /// Adds a gacha for each active exclusive summon the player can still buy. It needs a
        /// GameTimeLimitedEventsComponent among the parents and the game database on the profile.
        /// </summary>
        public void AddExclusiveSummonEvent(PlayerProfileComponent profile) {
            var gameTimeLimitedEventsComponent = GetEntityComponentInParents<GameTimeLimitedEventsComponent>();
            var summonEvents = gameTimeLimitedEventsComponent.GetEvents<TimeLimitedExclusiveSummon>();
            var newGachaDataMap = new Dictionary<TimeLimitedGachaEvent, GachaData>();
            // Passes an empty list to CheckParam for "GachaEvents", the list of offer ids already
            // played, before GetParam reads it.
            profile.CheckParam("GachaEvents", new List<string>());
            var playedEvents = profile.GetParam<List<string>>("GachaEvents");
            TimeLimitedGachaEvent gachaEvent = null;
            foreach (var summonEvent in summonEvents) {
                // Uses left are MaxUses minus the played entries equal to this offer. Example:
                // MaxUses "3" with two plays leaves 1, so it can be bought; three plays leave 0.
                // int.Parse throws when MaxUses is not a whole number.
                var canBuy = int.Parse(summonEvent.MaxUses) - playedEvents.Where(item => item == summonEvent.OfferId).Count() > 0;
                
                if (!gameTimeLimitedEventsComponent.IsActiveEvent(summonEvent.NotificationId) || !canBuy) {
                        continue;
                }

                // Result blocks until the task completes.
                gachaEvent = gameTimeLimitedEventsComponent.DoGetEvent<TimeLimitedGachaEvent>(summonEvent.OfferingEvent).Result;

				// Dictionary.Add throws when an equal event key is already present. The event is
				// first overlaid with the summon's lines and payments, then turned into a gacha;
				// the loot table must be built before the payments, which read the built table.
				newGachaDataMap.Add(gachaEvent, MapEventToGachaData(EventUtil.MapToGachaEvent(summonEvent, gachaEvent)));
                BuildGachaLootTable(newGachaDataMap[gachaEvent]);
                BuildGachaPayments(newGachaDataMap[gachaEvent]);

				// The tab comes from the game database row whose "Value" is the offer id.
				var tabQuery = profile.GameDatabase.Select("Tab")
                    .From("Core/Gacha")
                    .Where("Value").Equal(summonEvent.OfferId)
                    .OrderBy("_rowId");
            
                // Enum.Parse throws when the "Tab" value names no GachaTab.
                newGachaDataMap[gachaEvent].TabId = (GachaTab)Enum.Parse(typeof(GachaTab), tabQuery.ToResult("Tab"));

            }
            // GachaData does not override Equals, so Contains compares references; each gacha
            // built by this call is a new object.
            foreach(var entry in newGachaDataMap) {
                if (!CustomGachas.Contains(entry.Value)) {
                    CustomGachas.Add(entry.Value);
                }
            }
        }
        
        /// <summary>
        /// Removes every gacha with that id; collecting them with FindAll first keeps the list from
        /// changing while it is enumerated.
        /// </summary>
        public void RemoveExclusiveSummonEvent(string eventId){

            var gachasToRemove = CustomGachas.FindAll(item => item.Id == eventId);
            foreach (var gacha in gachasToRemove)
            {
                CustomGachas.Remove(gacha);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds gd.LootTable, whose entries must all be CustomLootData (the cast throws
        /// otherwise), into a table of the qualifying weighted entries. It also resets display
        /// order, stars and group, so an event gacha ends in group Main.
        /// </summary>
        internal void BuildGachaLootTable(GachaData gd) {
                var items = new Dictionary<string, int>();
                var itemType = LootTableData.ItemType.Any;
                var lootTableType = LootTableData.LootTableType.GUARANTEED;
                var itemWeight = 0;
                var lt = new LootTable();
                var weightSum = 0f;
                gd.DisplayOrder = 0;
                gd.MinStar = 0;
                gd.MaxStar = 0;
                gd.Group = GachaGroup.Main;

                // The new table's name is the localized "IMMEDIATE_ITEM_DROP" text with the loot
                // table name as parameter "0".
                lt.Name = Db.GetString("IMMEDIATE_ITEM_DROP", gd.LootTableName);
                foreach (var item in gd.LootTable.Select(ltd => ((TimeLimitedGachaEvent.CustomLootData)ltd).CustomLootTableData)) {
                    var ct = new TimeLimitedGachaEvent.CustomLootData { CustomLootTableData = item };
                    ct.Drops.Clear();
                    ct.IsClientOnly = item.IsClientOnly;
                    ct.Value = item.Value;
                    ct.Count = item.Quantity;
                    ct.SpriteSheet = item.SpriteSheet;
                    ct.IconSprite = item.Icon;
                    ct.Weight = item.Weight;
                    // itemType and DisplayOrder are set before the skip test below, so they end as
                    // the Type and Order of the last entry enumerated, even a skipped one.
                    itemType = item.Type;
                    ct.DropType = item.DropType;
                    lootTableType = item.TableType;
                    gd.DisplayOrder = item.Order;
                    // An empty RewardArea gives an Amount of 10000; any other value must parse as
                    // a whole number or int.Parse throws.
                    ct.Amount = item.RewardArea == string.Empty ? 10000 : int.Parse(item.RewardArea);
                    ct.CustomReward = item.CustomReward;
                    ct.IsFirstOnlyType = item.IsFirstOnlyType;
                    ct.FirstOnlyDropLimits = item.FirstOnlyDropLimits;

                    var wallet = GameApplication.Instance.GameDefinition.GetComponent<MetaComponent>(true);

                    // Currency entries qualify only when they are soft currencies.
                    // Champion, Equipment, ResourceExp and Any entries always qualify.
                    var condition = item.Type == LootTableData.ItemType.Currency ?
                        wallet.GetCurrency(item.Value)?.Category == Currency.Type.Soft :
                        item.Type == LootTableData.ItemType.Champion || item.Type == LootTableData.ItemType.Equipment || item.Type == LootTableData.ItemType.ResourceExp || item.Type == LootTableData.ItemType.Any;

                    // An entry with a non-empty RewardArea is kept even when its type does not
                    // qualify. A currency entry whose id the wallet does not know gives null,
                    // which is not Soft, so it is dropped unless it has a RewardArea.
                    if (!condition && item.RewardArea == string.Empty) continue;
                    

                    // ITEM drops become single-entry sub tables, rolled at once; they add nothing
                    // to the main table or its weight, and the last one's icon becomes the gacha
                    // icon.
                    if (item.DropType == LootTableData.LootDropType.ITEM) {
                        items[item.Value] = ct.Count;
                        gd.Icon = item.Icon;
                        gd.SubLootTables = gd.SubLootTables ?? new List<LootTable>();

                        var subLootTable = new LootTable() {  Name = gd.LootTableName, DisplayIfNoCurrency = gd.DisplayIfNoCurrency };
                        subLootTable.Add(ct);
                        subLootTable.Roll();

                        gd.SubLootTables.Add(subLootTable);
                        continue;
                    }

                    itemWeight = item.Weight;
                    lt.Add(ct);
                    // Example: kept entries weighing 30 and 70 give the table a Weight of 100.
                    weightSum += item.Weight;
                }

                lt.Weight = weightSum;
                gd.LootTable = lt;
                gd.DropRateDescription = Db.GetString("ITEM_DROP_RATE_EVENT", itemType.ToString());
            }
        
        /// <summary>
        /// Makes one payment per entry of the table BuildGachaLootTable built, in table order, and
        /// reports each payment to onButtonGachaPress.
        /// </summary>
        internal void BuildGachaPayments(GachaData gd) {
            gd.Payments = new List<PaymentData>();

            var description = string.Empty;
            var buildLootTable = gd.LootTable.OrderBy(ct => ((TimeLimitedGachaEvent.CustomLootData)ct).CustomLootTableData.Order).ToList();
            for (var i = 0; i < gd.LootTable.Count; i++) {
                
                // Order 0 gets the single-summon text. Order 2 and every other order get
                // "SUMMON_FIVE_STAP_ONE" with the entry's Value.
                switch (((TimeLimitedGachaEvent.CustomLootData)gd.LootTable[i]).CustomLootTableData.Order) {
                    case 0:
                        description = Db.GetString("SUMMON_SINGLE", new List<string>());
                        break;
                    case 2:
                        description = Db.GetString("SUMMON_FIVE_STAP_ONE", ((TimeLimitedGachaEvent.CustomLootData)gd.LootTable[i]).CustomLootTableData.Value);
                        break;
                    default:
                        description = Db.GetString("SUMMON_FIVE_STAP_ONE", ((TimeLimitedGachaEvent.CustomLootData)gd.LootTable[i]).CustomLootTableData.Value);
                        break;
                }
            
                // Inside this initializer Payments.Count is still i, so the first payment is
                // always the default: one GameTicketR4, or the "GACHA_DEFAULT_R4_COST" constant in
                // Gem, for one roll. Later ones take the entry's currencies; their Quantity is
                // PrimaryCurrencyQty unless that is 1, then the entry's Quantity. Example: qty 10
                // gives 10 rolls; qty 1 with Quantity 5 gives 5.
                gd.Payments.Add(new PaymentData() {
                    PrimaryCurrencyId = gd.Payments.Count == 0 ? "GameTicketR4" : ((TimeLimitedGachaEvent.CustomLootData)gd.LootTable[i]).CustomLootTableData.PrimaryCurrencyId,
                    PrimaryCurrencyQty = gd.Payments.Count == 0 ? 1 : ((TimeLimitedGachaEvent.CustomLootData)gd.LootTable[i]).CustomLootTableData.PrimaryCurrencyQty,
                    SecondaryCurrencyId = gd.Payments.Count == 0 ? "Gem" : ((TimeLimitedGachaEvent.CustomLootData)gd.LootTable[i]).CustomLootTableData.SecondaryCurrencyId,
                    SecondaryCurrencyQty = gd.Payments.Count == 0 ? Db.GetInt("GACHA_DEFAULT_R4_COST") : ((TimeLimitedGachaEvent.CustomLootData)gd.LootTable[i]).CustomLootTableData.SecondaryCurrencyQty,
                    Quantity = gd.Payments.Count == 0 ? 1 : ((TimeLimitedGachaEvent.CustomLootData)gd.LootTable[i]).CustomLootTableData.PrimaryCurrencyQty != 1 ? ((TimeLimitedGachaEvent.CustomLootData)gd.LootTable[i]).CustomLootTableData.PrimaryCurrencyQty : ((TimeLimitedGachaEvent.CustomLootData)gd.LootTable[i]).CustomLootTableData.Quantity
                });
            
                // An empty or whitespace currency id falls back to GameTicketR4.
                gd.Payments[i].PrimaryCurrencyId = string.IsNullOrEmpty(gd.Payments[i].PrimaryCurrencyId) || string.IsNullOrWhiteSpace(gd.Payments[i].PrimaryCurrencyId) ? "GameTicketR4" : gd.Payments[i].PrimaryCurrencyId;
                // Label: Quantity 1 or 5 shows the single-summon text; any other count shows
                // description, or "N Gacha in 1" when that is empty. Example: Quantity 10 shows
                // the order-based description.
                onButtonGachaPress(gd.Payments[i].PrimaryCurrencyId, gd.Payments[i].PrimaryCurrencyQty, gd.Payments[i].Quantity != 1 ? gd.Payments[i].Quantity == 5 ? Db.GetString("SUMMON_SINGLE", new List<string>()) :
                                        !string.IsNullOrEmpty(description) ? description : $"{gd.Payments[i].Quantity.ToString()} Gacha in 1" : Db.GetString("SUMMON_SINGLE", new List<string>()));
            }
        }

        /// <summary>
        /// A gacha offering the event (group Event, id and loot table name the event's id): each of
        /// its drop lines is a custom entry of the loot table (the line's Id in its Quantity, weighing
        /// its Rate), carrying the payment of the same place when there is one.
        /// </summary>
        private GachaData MapEventToGachaData(TimeLimitedGachaEvent gachaEvent)
        {
            // Group Event is set here, but BuildGachaLootTable later resets it to Main.
            var gd = new GachaData { Id = gachaEvent.Id, LootTableName = gachaEvent.Id, Group = GachaGroup.Event, LootTable = new LootTable { Name = gachaEvent.Id } };
            // A null TableInfo gives a gacha with an empty loot table.
            for (var i = 0; gachaEvent.TableInfo != null && i < gachaEvent.TableInfo.Count; i++)
            {
                var line = gachaEvent.TableInfo[i];
                var data = new TimeLimitedGachaEvent.CustomLootData();
                // Order is the line's place, which BuildGachaPayments switches on.
                data.CustomLootTableData.Order = i;
                data.CustomLootTableData.Value = line.Id;
                data.CustomLootTableData.Quantity = line.Quantity;
                // The cast truncates the rate: 2.9 becomes weight 2.
                data.CustomLootTableData.Weight = (int)line.Rate;
                // Lines past the end of Payments keep empty currency fields.
                if (gachaEvent.Payments != null && i < gachaEvent.Payments.Count)
                {
                    var payment = gachaEvent.Payments[i];
                    data.CustomLootTableData.PrimaryCurrencyId = payment.PrimaryCurrency;
                    data.CustomLootTableData.PrimaryCurrencyQty = payment.PrimaryCurrencyQuantity;
                    data.CustomLootTableData.SecondaryCurrencyId = payment.SecondaryCurrency;
                    data.CustomLootTableData.SecondaryCurrencyQty = payment.SecondaryCurrencyQuantity;
                }
                gd.LootTable.Add(data);
            }
            return gd;
        }

        /// <summary>
        /// Tells the gacha screen a payment button's currency, price and label as BuildGachaPayments
        /// makes them (the screen sets it; nothing is shown without one).
        /// </summary>
        public Action<string, int, string> onButtonGachaPress = delegate { };

        /// <summary>
        /// The gacha's texts and constants by key.
        /// </summary>
        private GachaDb Db
        {
            // A new helper on every access; it keeps only the World.
            get { return new GachaDb(World); }
        }

        /// <summary>
        /// A text is the localization of its key with the arguments as the parameters "0", "1", ...
        /// (a list argument gives one parameter per item); a constant is the "Value" of the key's row
        /// ("Key" column) in the loaded "Core/Constants" table, 0 without it.
        /// </summary>
        private class GachaDb
        {
            private readonly World world;

            public GachaDb(World world)
            {
                this.world = world;
            }

            /// <summary>
            /// Example: GetString("K", new List&lt;string&gt;{"a","b"}, 3) passes
            /// {"0":"a","1":"b","2":3}. A string argument is not an IEnumerable&lt;string&gt;, so
            /// it stays one parameter; an empty list adds none.
            /// </summary>
            public string GetString(string key, params object[] args)
            {
                var parameters = new Dictionary<string, object>();
                foreach (object arg in args)
                {
                    if (arg is IEnumerable<string>)
                        foreach (string item in (IEnumerable<string>)arg)
                            parameters[parameters.Count.ToString()] = item;
                    else
                        parameters[parameters.Count.ToString()] = arg;
                }
                return world.Localization.Get(key, parameters);
            }

            public int GetInt(string key)
            {
                // A missing row or a non-numeric value gives 0.
                return int.TryParse(new DatabaseQuery("Value").From("Core/Constants").Where("Key").Equal(key).ToResult("Value"), out int value) ? value : 0;
            }
        }

        public class GachaInfo
        {
            public string TitleId;
            public string PrimaryCurrencyId;
            public string DropRateDescription;
            public int LootCount;
            public List<string> DropRateLabel;
            public List<string> DropRateText;
            public List<List<List<LevelRewardData>>> Rewards;
        }
    }

    /// <summary>
    /// A summon's status change: Status is a GachaStatus value.
    /// </summary>
    public class GachaStatusChangedArgs : EventArgs
    {
        public int Status { get; private set; }

        public GachaStatusChangedArgs(int status)
        {
            Status = status;
        }
    }

    /// <summary>
    /// One summon of a gacha, run by Start at once: the player pays StateData.PaymentData's primary
    /// currency (NotEnoughCurrency when short: nothing is paid or rolled), then the gacha's loot
    /// table is rolled PaymentData.Quantity times (at least once) and each roll's reward is given
    /// to the player and kept in RewardsData; Success follows.
    /// </summary>
    public class GameStateGacha
    {
        public class GachaStateData
        {
            public string Id;
            public GachaData GachaData;
            public List<GachaData> GachaDataList;
            public LootTable LootTable;
            public PaymentData PaymentData;
        }

        public string Id { get; set; }

        public GachaStateData StateData { get; } = new GachaStateData();

        public GachaComponent Component { get; set; }

        public List<IRewardData> RewardsData { get; } = new List<IRewardData>();

        public event EventHandler<GachaStatusChangedArgs> StatusChanged;

        /// <summary>
        /// Checks only the primary currency; when short, NotEnoughCurrency is raised and nothing is
        /// paid or rolled. Rewards are appended to RewardsData, so a second Start adds to the first
        /// call's rewards.
        /// </summary>
        public void Start()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            PaymentData payment = StateData.PaymentData;
            if (profile.GetCurrencyAmount(payment.PrimaryCurrencyId) < payment.PrimaryCurrencyQty)
            {
                StatusChanged?.Invoke(this, new GachaStatusChangedArgs((int)GachaStatus.NotEnoughCurrency));
                return;
            }
            // The charge is a negative AddCurrency before any roll.
            profile.AddCurrency(payment.PrimaryCurrencyId, -payment.PrimaryCurrencyQty, Tracking.IncomeSource.Roll);
            GearDataComponent gear = GameApplication.Instance.GameDefinition.GetComponent<GearDataComponent>(true);
            // Example: a Quantity of 0 still rolls once; 10 rolls ten times.
            for (int i = 0; i < System.Math.Max(1, payment.Quantity); i++)
            {
                // Each roll reads the entries in LootTableDataList after Roll; null rewards are
                // skipped and the rest are given at once.
                StateData.LootTable.Roll();
                foreach (LootTableData data in StateData.LootTable.LootTableDataList)
                {
                    LevelRewardData reward = data.GenerateRewards(profile, profile.GameDatabase, gear);
                    if (reward == null)
                        continue;
                    reward.Give(profile);
                    RewardsData.Add(reward);
                }
            }
            StatusChanged?.Invoke(this, new GachaStatusChangedArgs((int)GachaStatus.Success));
        }
    }

    /// <summary>
    /// The virtual gacha of a champion's shards, run by Start at once: the champion's shard table
    /// (the gacha database's loot table named by the champion id) is rolled once and its reward
    /// given to the player (RewardData), then Success; ServerError when the table gives nothing.
    /// </summary>
    public class GameStateShard
    {
        public class ShardStateData
        {
            public string ChampionId;
        }

        public string Id { get; set; }

        public ShardStateData StateData { get; } = new ShardStateData();

        public GachaComponent Component { get; set; }

        public IRewardData RewardData { get; private set; }

        public event EventHandler<GachaStatusChangedArgs> StatusChanged;

        /// <summary>
        /// Component must be set before Start; the table is found by the champion id, and only the
        /// first entry after the roll gives a reward.
        /// </summary>
        public void Start()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            LootTable table = Component.FindLootTable(StateData.ChampionId);
            table.Roll();
            LevelRewardData reward = table.LootTableDataList.Count == 0 ? null
                : table.LootTableDataList[0].GenerateRewards(profile, profile.GameDatabase, GameApplication.Instance.GameDefinition.GetComponent<GearDataComponent>(true));
            if (reward == null)
            {
                StatusChanged?.Invoke(this, new GachaStatusChangedArgs((int)GachaStatus.ServerError));
                return;
            }
            reward.Give(profile);
            RewardData = reward;
            StatusChanged?.Invoke(this, new GachaStatusChangedArgs((int)GachaStatus.Success));
        }
    }

    /// <summary>
    /// Time-limited event helpers of the gacha.
    /// </summary>
    public static class EventUtil
    {
        /// <summary>
        /// The gacha event as an exclusive summon offers it: the summon's own drop lines (id, its
        /// max amount, rate) and payments, when it has them, replace the event's.
        /// </summary>
        public static TimeLimitedGachaEvent MapToGachaEvent(TimeLimitedExclusiveSummon summon, TimeLimitedGachaEvent gachaEvent)
        {
            // Changes the event object passed in and returns that same object, so later readers of
            // the event see the summon's lines; each line's Quantity is the summon's MaxAmount.
            if (summon.TableInfo != null && summon.TableInfo.Count > 0)
                gachaEvent.TableInfo = summon.TableInfo.Select(line => new TimeLimitedGachaEvent.TableLineInfo { Id = line.Id, Quantity = line.MaxAmount, Rate = line.Rate }).ToList();
            // Payments are replaced only when the summon has at least one; otherwise the event's
            // own stay.
            if (summon.Payments != null && summon.Payments.Count > 0)
                gachaEvent.Payments = summon.Payments.Select(payment => new TimeLimitedGachaEvent.PaymentInfo
                {
                    PrimaryCurrency = payment.PrimaryCurrency,
                    PrimaryCurrencyQuantity = payment.PrimaryCurrencyQuantity,
                    SecondaryCurrency = payment.SecondaryCurrency,
                    SecondaryCurrencyQuantity = payment.SecondaryCurrencyQuantity,
                    SummonQuantity = payment.SummonQuantity
                }).ToList();
            return gachaEvent;
        }
    }
} // namespace Game
