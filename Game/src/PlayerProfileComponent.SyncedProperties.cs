using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Ixtarex.Logs;
using RewardVariation = Game.LevelRewardData;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, Ixtarex.Aspects.IFastAccess
    {
        #region Multiplayer

        /// <summary>
        /// Removes co-op data for a certain event from the player's profile.
        /// </summary>
        /// <param name="eventId">ID of the event for which the cooperative data should be removed.</param>
        public void RemoveCoopEventDataState(string eventId)
        {
            // Returns without change when there is no co-op state or the event id is unknown.
            if (CoopUserPlayState == null) return;

            if (CoopUserPlayState.HasKey(eventId))
            {
                // Only entries that are both Online and in Coop mode are cleared. Offline entries
                // and entries in other modes for the same event are left as they are.
                var itemsToReset = CoopUserPlayState[eventId].Where(i => i.Value.Online && i.Value.Mode == ModeType.Coop).Select(i => i.Key);
                foreach (var itemKey in itemsToReset)
                {
                    // Clears the entry by assigning null through the two-key indexer, rather than
                    // removing the key.
                    CoopUserPlayState[eventId, itemKey] = null;
                }
            }
        }

        /// <summary>
        /// The player's co-op play state by event id, then by item of that event.
        /// </summary>
        [SyncReliable]
        public CoopUserPlayStates CoopUserPlayState { get; set; }

        /// <summary>
        /// The mode an item of an event was played in.
        /// </summary>
        public enum ModeType
        {
            Coop,
        }

        /// <summary>
        /// How the player played one item of an event: online or not, and in which mode.
        /// </summary>
        public class CoopUserPlayStateItem
        {
            public bool Online;
            public ModeType Mode;
        }

        /// <summary>
        /// Play states by event id, then by item key; [eventId, itemKey] reads null for none.
        /// </summary>
        public class CoopUserPlayStates : Dictionary<string, Dictionary<string, CoopUserPlayStateItem>>
        {
            public bool HasKey(string eventId)
            {
                return ContainsKey(eventId);
            }

            public CoopUserPlayStateItem this[string eventId, string itemKey]
            {
                get
                {
                    Dictionary<string, CoopUserPlayStateItem> items;
                    CoopUserPlayStateItem item;
                    return TryGetValue(eventId, out items) && items.TryGetValue(itemKey, out item) ? item : null;
                }
                set
                {
                    Dictionary<string, CoopUserPlayStateItem> items;
                    if (!TryGetValue(eventId, out items))
                        this[eventId] = items = new Dictionary<string, CoopUserPlayStateItem>();
                    items[itemKey] = value;
                }
            }
        }

        [Debug("Multiplayer")]
        public static void DebugRefreshCoopChampion()
        {
        }

        /// <summary>
        /// The co-op champion query went to another online platform's logged-in profile, which
        /// this project has no counterpart for; nothing is asked.
        /// </summary>
        private void RefreshCoopChampion()
        {
        }

        #endregion

        #region CRM standard data

        [TemplateIgnore]
        public CrmStandardData CrmStandardData { get; private set; }

        protected bool IsProfileModified { get; set; }

        /// <summary>
        /// Write-only from outside; only this class reads it.
        /// </summary>
        public DateTime InstallationDate { private get; set; }

        #endregion
        
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public bool ArenaUnlocked { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public bool MobaUnlocked { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public bool CoopUnlocked { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public bool RoadmapGoalUnlocked { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public int SkipChallengerIndex { private get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [Category("Progression")]
        public int XP { get; set; }

        /// <summary>
        /// The player's level, kept in the profile beside its XP.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        [Category("Progression")]
        public int Level { get; set; }

        /// <summary>
        /// The player's level as the meta's PlayerLevels table names the profile's Level row.
        /// </summary>
        public int GetLevel()
        {
            MetaComponent meta = metaComponent ?? (metaComponent = GameObject.GetComponent<MetaComponent>());
            return meta != null ? meta.GetPlayerLevel(Level) : Level;
        }

        /// <summary>
        /// True while the profile is held locked by the transaction server, as when a game server
        /// plays it; synchronized from the server.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        public bool IsLocked { get; set; }

        /// <summary>
        /// The player's battle rating (the strength of the player's loadout), synchronized from
        /// the server as the matchers' snapshots carry it.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        [Category("Progression")]
        public int BattleRating { get; set; }

        public int GetCurrentLevel()
        {
            return GetLevel();
        }

        public bool IsAnnoyingPerson { get; set; }

        /// <summary>
        /// Uses Manual dirty mode, like VersionPTRU and PrivateAlias.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
        public bool IsPTRU { get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
        public int VersionPTRU { get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
        public string PrivateAlias { get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public AchievementProfile AchievementSection { private get; set; }

        /// <summary>
        /// The player's state of the given daily achievement, null when it has none.
        /// </summary>
        public AchievementState GetDailyAchievement(AchievementData data)
        {
            return AchievementSection != null ? FindAchievementState(AchievementSection.Dailies, data) : null;
        }

        /// <summary>
        /// The player's state of the given weekly achievement, null when it has none.
        /// </summary>
        public AchievementState GetWeeklyAchievement(AchievementData data)
        {
            return AchievementSection != null ? FindAchievementState(AchievementSection.Weeklies, data) : null;
        }

        /// <summary>
        /// The player's state of the given main achievement, null when it has none.
        /// </summary>
        public AchievementState GetMainAchievement(AchievementData data)
        {
            return AchievementSection != null ? FindAchievementState(AchievementSection.Achievements, data) : null;
        }

        /// <summary>
        /// The player's state of the given achievement, looked up among the achievements of the
        /// given type; null when it has none.
        /// </summary>
        public AchievementState GetAchievementByType(AchievementData data, AchievementType type)
        {
            if (AchievementSection == null)
                return null;
            switch (type)
            {
                case AchievementType.Daily:
                    return FindAchievementState(AchievementSection.Dailies, data);
                case AchievementType.Weekly:
                    return FindAchievementState(AchievementSection.Weeklies, data);
                case AchievementType.Challenge:
                    return FindAchievementState(AchievementSection.Challenges, data);
                case AchievementType.RecruitmentMission:
                    return FindAchievementState(AchievementSection.RecruitmentMissions, data);
                case AchievementType.Sub:
                    return FindAchievementState(AchievementSection.SubAchievements, data);
                case AchievementType.Goal:
                    return FindAchievementState(AchievementSection.Goals, data);
                case AchievementType.EventBingo:
                    return FindAchievementState(AchievementSection.EventBingo, data);
                default:
                    return FindAchievementState(AchievementSection.Achievements, data);
            }
        }

        static AchievementState FindAchievementState(Dictionary<string, AchievementState> states, AchievementData data)
        {
            AchievementState state;
            return states != null && data != null && states.TryGetValue(data.Id, out state) ? state : null;
        }

        /// <summary>
        /// The profile's value at that key, read as T; the default of T when it has none.
        /// </summary>
        public T Get<T>(string key)
        {
            Newtonsoft.Json.Linq.JToken token = Properties?[key];
            return token == null ? default(T) : token.ToObject<T>();
        }

        /// <summary>
        /// Sets the profile's value at that key (a member of an abstract type with the class its
        /// "$type" names, as the profile is read back).
        /// </summary>
        public void Set(string key, object value)
        {
            if (Properties != null)
                Properties[key] = value == null ? Newtonsoft.Json.Linq.JValue.CreateNull() : Newtonsoft.Json.Linq.JToken.FromObject(value, Newtonsoft.Json.JsonSerializer.Create(new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto }));
        }

        /// <summary>
        /// Gives the profile the value at that key when it has none.
        /// </summary>
        public void CheckParam(string key, object defaultValue)
        {
            if (Properties != null && Properties[key] == null)
                Set(key, defaultValue);
        }

        /// <summary>
        /// The profile's value at that key, read as T (Get).
        /// </summary>
        public T GetParam<T>(string key)
        {
            return Get<T>(key);
        }

        /// <summary>
        /// Removes the profile's value at that path (keys joined by '/') and saves the profile.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteByPathAsync(string path)
        {
            string[] keys = path.Split('/');
            Newtonsoft.Json.Linq.JObject parent = Properties;
            for (int i = 0; i < keys.Length - 1 && parent != null; i++)
                parent = parent[keys[i]] as Newtonsoft.Json.Linq.JObject;
            if (parent != null && parent.Remove(keys[keys.Length - 1]))
                await SaveAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Gives the player a state for the achievement of that id, among the achievements of the
        /// given type, with the progress and the amount it needs; an existing state is replaced.
        /// </summary>
        public void OnInitAchievement(AchievementType type, string id, uint progress, uint required)
        {
            if (AchievementSection == null)
                return;
            Dictionary<string, AchievementState> states;
            switch (type)
            {
                case AchievementType.Daily: states = AchievementSection.Dailies; break;
                case AchievementType.Weekly: states = AchievementSection.Weeklies; break;
                case AchievementType.Challenge: states = AchievementSection.Challenges; break;
                case AchievementType.RecruitmentMission: states = AchievementSection.RecruitmentMissions; break;
                case AchievementType.Sub: states = AchievementSection.SubAchievements; break;
                case AchievementType.Goal: states = AchievementSection.Goals; break;
                case AchievementType.EventBingo: states = AchievementSection.EventBingo; break;
                default: states = AchievementSection.Achievements; break;
            }
            if (states != null)
                states[id] = new AchievementState(AchievementState.State.Active) { RequiredAmount = required, progression = progress };
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public int RecruitedAmount { private get; set; }

        public bool CanBeRecruited { get; private set; }

        public int GetCurrentRecruits { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public string RecruiterCredential { get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public TutorialProfile TutorialSection { get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore(true)]
        public bool TutorialReady { private get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public Dictionary<string, int> SideStepStatus { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [Category("Profile")]
        public string PlayerName { get; set; }

        public string SocialPlayerName { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        [Category("Profile")]
        public UserDetails MyUserDetails { get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        [Category("Profile")]
        public DateTime AdsReplacementLastCheck { private get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        [Category("Profile")]
        public AdsReplacementUserDetails AdsReplacementUserDetails { private get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [Category("Profile")]
        public bool WantsSimpleErrorMessages { private get; set; }

        public PlayerStats SavedStats { private get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore(true)]
        public PlayerStatsCombo PlayerStats { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        [Category("Profile")]
        public List<PlayerBoost> PlayerBoosts { get; private set; }

        private void PropertyChanged_Heroes(object sender, PropertyChangedEventArgs e)
        {
            // Only marks the hero dirty if the sender is still the same instance held in Heroes.
            // Events from heroes already removed from the list are ignored.
            var entry = Heroes.Find(el => el == sender);

            if (entry != null)
            {
                AddDirtyObject(entry);
            }
        }

        private void _heroes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The event args are not inspected, so every hero in the list is marked dirty on any
            // collection change, not only the added ones.
            foreach (var item in Heroes)
            {
                AddDirtyObject(item);
            }
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public List<HeroDef> Heroes { get; private set; } = new List<HeroDef>();

        /// <summary>
        /// Runs the action on each hero the player owns.
        /// </summary>
        public void ForAllHeroesOwned(Action<HeroDef> action)
        {
            if (Heroes == null)
                return;
            foreach (HeroDef hero in Heroes)
                action(hero);
        }

        /// <summary>
        /// How many of the player's heroes have at least the given level.
        /// </summary>
        public int GetHeroesCountByLevel(int minLevel)
        {
            return Heroes == null ? 0 : Heroes.Count(hero => hero.Level >= minLevel);
        }

        /// <summary>
        /// How many of the player's heroes have at least the given star count.
        /// </summary>
        public int GetHeroesCountByStar(int minStar)
        {
            return Heroes == null ? 0 : Heroes.Count(hero => hero.Star >= minStar);
        }

        /// <summary>
        /// How many of the player's awakened heroes (those with an un-awakened form) have at least
        /// the given level / star count.
        /// </summary>
        public int GetHeroesCountAwakenedByLevel(int minLevel)
        {
            return Heroes == null ? 0 : Heroes.Count(hero => hero.UnawakenedHeroDef != null && hero.Level >= minLevel);
        }

        public int GetHeroesCountAwakenedByStar(int minStar)
        {
            return Heroes == null ? 0 : Heroes.Count(hero => hero.UnawakenedHeroDef != null && hero.Star >= minStar);
        }

        /// <summary>
        /// The game's gear tables (the GearDataComponent of the game definition).
        /// </summary>
        public GearDataComponent GearData
        {
            get { return gearDataComponent ?? (gearDataComponent = GameApplication.Instance.GameDefinition.GetComponent<GearDataComponent>(true)); }
        }

        /// <summary>
        /// The game's tables (the GameDatabase component of the game definition).
        /// </summary>
        public GameDatabase GameDatabase
        {
            get { return gameDatabase ?? (gameDatabase = GameApplication.Instance.GameDefinition.GetComponent<GameDatabase>(true)); }
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.OnChange)]
        public Dictionary<string, int> UpgradeLevels { private get; set; }

        [TemplateIgnore(true)]
        public bool ChatNeedsRefresh { private get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public Dictionary<string, Loadout> LoadoutInfos { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public List<GearInstance> Gear { get; private set; }

        private void Gear_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only marks the gear dirty if the sender is still the same instance held in Gear.
            // Events from removed gear are ignored.
            var entry = Gear.Find(el => el == sender);

            if (entry != null)
            {
                AddDirtyObject(entry);
            }
        }

        public int MaxGear { get; private set; }

        public int UnequippedGearCount { get; private set; }

        /// <summary>
        /// Counts the player's unequipped gear (UnequippedGearCount) and the bag's size (MaxGear: the
        /// bag base limit and the bonus of its upgrades at the player's levels); true when the
        /// unequipped gear fills it. A bag of no size (tables not loaded) is never full.
        /// </summary>
        public bool IsGearInventoryFull()
        {
            UnequippedGearCount = Gear == null ? 0 : Gear.Count(gear => gear.HeroUniqueID == GearInstance.HERO_UNASSIGNED);
            MetaComponent meta = metaComponent ?? (metaComponent = GameObject.GetComponent<MetaComponent>());
            string bag = Game.Util.ConfigurationConstants.InventoryLimit.Key.BagBase;
            MaxGear = GearData.GetInventoryLimit(bag) + (meta == null ? 0 : meta.GetInventoryUpgradeBonus(bag, UpgradeLevels));
            return MaxGear > 0 && UnequippedGearCount >= MaxGear;
        }

        #region player progression stats tracking

        public void IncreasePlayerHeroMaxCountUpgradeLevel(string name)
        {
            if (UpgradeLevels.ContainsKey(name))
            {
                // The first call for a name stores 1, and each later call adds one, e.g. 1 then 2.
                UpgradeLevels[name] = UpgradeLevels[name] + 1;
            }
            else
            {
                UpgradeLevels.Add(name, 1);
            }

            // Editing the dictionary in place never runs the UpgradeLevels setter, so the whole
            // profile is marked dirty explicitly. UpgradeLevels must be non-null before this is
            // called.
            AddDirtyObject(this);
        }

        public int MaxHeroes { get; private set; }

        #endregion

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public List<OutfitDef> Outfits { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public MissionState PreMissionState { get; private set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        [Browsable(false)]
        public Dictionary<string, Dictionary<string, Difficulty>> LastDifficulty { private get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore]
        public List<string> UniqueIaps { get; private set; }

        public DateTime LastLogin { private get; set; }

        public DateTime CreatedDate { private get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        [TemplateIgnore(true)]
        public bool ShowAgeBlock { private get; set; }

        /// <summary>
        /// Is set to true when the game wants to activate cheat mode in the client.
        /// </summary>
        [TemplateIgnore(true)]
        public bool CheatModeRequested { private get; set; }

        public bool IsFakeDeveloper { private get; set; }

        public bool ShowCheatMenus { get; }

        public DateTime LastBoostCheck { private get; set; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        public Dictionary<string, SocialChest> SocialChests { private get; set; }

        /// <summary>
        /// Why the profile's objects were marked dirty since it was loaded, oldest first.
        /// </summary>
        public List<DirtyReason> DirtyReason { get; } = new List<DirtyReason>();

        /// <summary>
        /// The custom steps of the profile the interface records (the license read).
        /// </summary>
        public enum EPlayerProfileCustomReason
        {
            SET_LICENSE_READ,
        }

        /// <summary>
        /// The custom steps the player went through, by their reason's name, saved with the profile.
        /// </summary>
        public List<string> CurrentStringData { get; set; }

        /// <summary>
        /// Records that custom step once in the profile's data, to be saved.
        /// </summary>
        public void UpdateCurrentStringData(EPlayerProfileCustomReason reason)
        {
            if (CurrentStringData == null)
                CurrentStringData = new List<string>();
            if (!CurrentStringData.Contains(reason.ToString()))
                CurrentStringData.Add(reason.ToString());
            this.DirtyReason.Add(new DirtyReason(reason.ToString()));
            OnPropertyChanged(nameof(CurrentStringData));
        }

        /// <summary>
        /// Marks an object of the profile changed: the profile property holding it (Heroes for a
        /// hero, Gear for a gear, else PendingRewardChoices) goes into the profile's section, to be
        /// saved.
        /// </summary>
        private void AddDirtyObject(object item)
        {
            OnPropertyChanged(item is HeroDef ? nameof(Heroes) : item is GearInstance ? nameof(Gear) : item == this ? nameof(UpgradeLevels) : nameof(PendingRewardChoices));
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.OnChange)]
        public SynchronizationFriendlyList<PendingRewardChoice> PendingRewardChoices { get; set; }

        /// <summary>
        /// Adds a reward choice the player has yet to make, and tells that one is available.
        /// </summary>
        public void AddPendingRewardChoice(PendingRewardChoice choice)
        {
            if (PendingRewardChoices == null)
                PendingRewardChoices = new SynchronizationFriendlyList<PendingRewardChoice>();
            PendingRewardChoices.Add(choice);
            PendingRewardChoiceAvailableEvent?.Invoke(this, EventArgs.Empty);
        }

        private void PendingRewardChoicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Records why this object became dirty, then marks the profile and every pending
            // choice dirty. Removed items are no longer in the list and are not marked.
            this.DirtyReason.Add(new DirtyReason("[Also] add to dirty objects from PendingRewardChoices"));

            AddDirtyObject(this);
            foreach (PendingRewardChoice item in PendingRewardChoices)
            {
                AddDirtyObject(item);
            }
        }

        #region Events

        public event EventHandler<CurrencyChangedEventArgs> OnCurrencyChanged;
        public event EventHandler<EnergyChangedEventArgs> OnEnergyChanged;
        public event EventHandler<EnergyChangedEventArgs> OnEnergySpent;
        public event EventHandler<BuyItemEventArgs> OnBuyItem;
        public event EventHandler<HeroLevelUpEventArgs> OnHeroLevelUp;
        public event EventHandler<HeroAddXPEventArgs> OnHeroAddedXP;
        public event EventHandler<PlayerLevelUpEventArgs> OnPlayerLevelUp;
        public event EventHandler<EventArgs> PlayerProfileUpdate;
        public event EventHandler<EventArgs> ItemPurchasedInInbox;
        public event EventHandler<EventArgs> CrmRefreshed;
        public event EventHandler<EventArgs> InboxRefreshed;
        public event EventHandler<EventArgs> TutorialSectionSyncAttempt;
        public event EventHandler<EventArgs> SocialRefreshed;
        public event EventHandler<CrmStandardData> CrmStandardDataReloaded;
        public event EventHandler<ShowRewardsEventArgs> OnArenaListCleared;
        public event EventHandler PendingRewardChoiceAvailableEvent;

        /// <summary>
        /// Raised once the profile is loaded, and once all its data (the sections behind it) are.
        /// </summary>
        public event Action OnLoaded;
        public event Action OnDataLoaded;

        /// <summary>
        /// Whether the profile and all its data are loaded (set once OnDataLoaded is raised, cleared when the profile unloads).
        /// </summary>
        public bool AllDataLoaded { get { return allDataLoaded; } }
        public event HeroesStatsRefreshedDelegate OnHeroesStatsRefreshed;

        #endregion

        [Browsable(false)]
        private MetaComponent metaComponent { get; set; }

        [TemplateIgnore]
        public DateTime TowerSeasonEnd { get; private set; }

        /// <summary>
        /// Rebuilt on every enumeration from the current limited-event components. Components whose
        /// EventData has no value are skipped. This is separate from the synced
        /// CachedGameTimeLimitedEvents list.
        /// </summary>
        public IEnumerable<GameTimeLimitedEventData> GameTimeLimitedEvents =>
            from component in TimeLimitedEventsComponents
            from gameTimeLimitedEvent in component.RunningEvents.OfType<GameTimeLimitedEvent>()
            let dataOption = new GameTimeLimitedEventData(gameTimeLimitedEvent)
            select dataOption;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Automatic)]
        public List<GameTimeLimitedEventData> CachedGameTimeLimitedEvents { private get; set; }

        #region Server Migrations

        /// <summary>
        /// Migrate script from Pre Update 6.5 player properties reliable AttributeChanged to Update 6.5 scripted data.
        /// This code should only execute once, when a player logs into Update 6.6 server the first time.
        /// </summary>
        /// <remarks>
        /// <para>Important: This method must not be renamed or moved because it is referenced via UpdateTwoSixIntegrationService.</para>
        /// </remarks>
        internal void MigrateToUpdate6()
        {
            // Each hero is sent at its current level with Xp reset to 0. The player's overall XP
            // goes separately in RequestStartRequestData.Xp.
            var heroes = Heroes.Select(i => new HeroRequestData
            {
                Xp = 0,
                Level = i.Level,
                Name = i.HeroID,
            }).ToList();
            var initialHeroName = Heroes.FirstOrDefault();
            // Outfit types keep list order, and only the first entry is read.
            var outfitChoices = Outfits.Select(i => i.OutfitID).ToList();

            // Work-around to prevent consuming a server token because no tokens exist for initial state.
            // This method should have never been called when this property is false.
            if (heroes.Count == 0 || outfitChoices.Count == 0)
            {
                Log.Info("MigrateToUpdate6 doesn't run on fresh initial state.", "NotSet");
                return;
            }

            // Starts the request without caching it. Nothing after this call depends on its
            // result, and a failure is only logged in the error callback. The gift below is sent
            // whether the server accepts the migration or not.
            var requestStart = new RequestStartRequest(MetaYaga.IntegrationServiceMyIDMyVersionlessUrl)
            {
                Data = new RequestStartRequestData
                {
                    Xp = XP,
                    Level = Level,
                    Name = PlayerName, // Since Update 6.5 PlayerName is already forced to same value as SocialName.
                    GearLevel = MaxGear,
                    Heroes = heroes,
                    ActiveHero = initialHeroName.HeroID, // Always default to first hero collected because earlier version didn't offer selection on profile load.
                    Chests = new List<ChestRequestData>
                    {
                        new ChestRequestData
                            {
                                // A single fixed chest id is always sent, whatever chests the
                                // player owns.
                                Id = "socialchest_101"
                            }
                    },
                    NGUConfig = string.Format("{0},{1},0", initialHeroName.HeroID.ToUpper(), outfitChoices[0])
                }
            };

            NetworkRequest.StartButNotCached<UpdateTwoSixResponse>(requestStart, data =>
            {
            },
            err =>
            {
                Log.Error(string.Format("Failed to migrate server state from Update 6.5 to Update 6.6: {0}", err.Response), "NotSet");
            });

            // RoadmapGoalData already migrated via ProcessRoadmapGoalData above and added to list of dirty objects by FullLogin.
            CheckRoadmapGoalUnlocked();

            // The gift goes out on every run that passes the empty-state check, so calling this
            // method more than once sends it more than once.
            SendMigrateToUpdate6Gift();
        }

        /// <summary>
        /// The state the integration service is started from: the player's XP, level, name, gear
        /// level, heroes, active hero, chests and starting configuration.
        /// </summary>
        public class RequestStartRequestData
        {
            public int Xp;
            public int Level;
            public string Name;
            public int GearLevel;
            public List<HeroRequestData> Heroes;
            public string ActiveHero;
            public List<ChestRequestData> Chests;
            public string NGUConfig;
        }

        /// <summary>
        /// A hero in a start request: its id, level and XP.
        /// </summary>
        public class HeroRequestData
        {
            public int Xp;
            public int Level;
            public string Name;
        }

        /// <summary>
        /// A chest in a start request.
        /// </summary>
        public class ChestRequestData
        {
            public string Id;
        }

        /// <summary>
        /// A start request of the integration service: its path and the state it sends.
        /// </summary>
        public class RequestStartRequest
        {
            public string Url { get; private set; }
            public RequestStartRequestData Data;

            public RequestStartRequest(string url)
            {
                Url = url;
            }
        }

        /// <summary>
        /// The integration service's reply to the Update 6 migration (nothing read from it).
        /// </summary>
        public class UpdateTwoSixResponse
        {
        }

        /// <summary>
        /// The integration service's paths on the player's federation.
        /// </summary>
        public static class MetaYaga
        {
            /// <summary>
            /// The service for the player's own id, without a version.
            /// </summary>
            public const string IntegrationServiceMyIDMyVersionlessUrl = "/integration/me";
        }

        /// <summary>
        /// A failed request: the failure's message.
        /// </summary>
        public class NetworkRequestError
        {
            public string Response;
        }

        /// <summary>
        /// Requests sent through the running profile's federation session.
        /// </summary>
        public static class NetworkRequest
        {
            /// <summary>
            /// Posts the request's data as JSON to its path (no reply is kept for later); the reply
            /// read as T goes to onData, a failure to onError.
            /// </summary>
            public static async void StartButNotCached<T>(RequestStartRequest request, Action<T> onData, Action<NetworkRequestError> onError) where T : class
            {
                try
                {
                    PlayerProfileComponent profile = PlayerProfileComponent.Instance;
                    FedRequestMessage message = new FedRequestMessage(System.Net.Http.HttpMethod.Post, request.Url);
                    message.AddJson(request.Data);
                    JsonResponse response = await profile.Session.Federation.SendAsync(profile.Session, message, System.Threading.CancellationToken.None);
                    onData(response.Token == null || response.Token.Type == Newtonsoft.Json.Linq.JTokenType.Null ? null : response.Token.ToObject<T>());
                }
                catch (Exception ex)
                {
                    onError(new NetworkRequestError { Response = ex.Message });
                }
            }
        }

        /// <summary>
        /// Also reachable on its own as an internal method, separate from the migration.
        /// </summary>
        internal void SendMigrateToUpdate6Gift()
        {
            // The single choice holds both hero rewards, so redeeming it grants both heroes
            // together. The gift can be redeemed for 365 days after it is received.
            var gift = new GiftDefinition
            {
                Id = "AingushAndLady",
                TitleText = "STR_REWARD_RED_FINGER_WEDDING_TITLE",
                BodyText = "STR_REWARD_RED_FINGER_WEDDING_BODY",
                BackgroundPicture = "Gift_RedFingerWedding.png",
                RedeemDuration = TimeSpan.FromDays(365),
                Choices = new List<RewardPack>
                {
                    new RewardPack
                    {
                        Rewards = new List<RewardVariation>
                                  {
                                      new HeroReward{ Id = "lady" },
                                      new HeroReward{ Id = "aingush" }
                                  }
                    }
                }
            };

            // The gift is placed in the inbox before the inbox component is enabled.
            InboxReceiveGift(gift);

            // Timer must be enabled to ensure that unavailable gifts will be collected even if client game thread stops running.
            InboxComponent.Instance.Enabled = true; // Required for passing silent integration test.
        }

        #endregion

        /// <summary>
        /// The player's user id: the name of the player's federation credential.
        /// </summary>
        public string UserID
        {
            get { return FedId.Username; }
        }

        /// <summary>
        /// Someone asked to join the player's clan: the clan listeners (ClanUpdateEvent) are told.
        /// </summary>
        public void NotifyClanJoinRequest(Clan clan)
        {
            ClanUpdateEvent?.Invoke(EventArgs.Empty);
        }

        /// <summary>
        /// The player's request to join the clan was accepted: the player joined it.
        /// </summary>
        public void NotifyClanJoinAccepted(Clan clan)
        {
            JoinClanEvent(EventType.Join, clan, EventArgs.Empty);
        }

        /// <summary>
        /// The player's request to join the clan was declined: the clan listeners are told.
        /// </summary>
        public void NotifyClanJoinDeclined(Clan clan)
        {
            ClanUpdateEvent?.Invoke(EventArgs.Empty);
        }

        /// <summary>
        /// The player's clan changed: the clan listeners read it again.
        /// </summary>
        public void UpdateProfileClan()
        {
            ClanUpdateEvent?.Invoke(EventArgs.Empty);
        }

        /// <summary>
        /// What the player's clan community knows of the player: its last login and when that was
        /// received.
        /// </summary>
        [TemplateIgnore(true)]
        public ClanCommunityData ClanCommunityData { get; } = new ClanCommunityData();

        /// <summary>
        /// When the player's clan check-in takes place (the clan component gives the game's server
        /// date); now when unset.
        /// </summary>
        [TemplateIgnore(true)]
        public DateTime clientLastCheckInTime;

        /// <summary>
        /// Records a clan check-in of the player as its clan's last event, dayOffset days after the
        /// later of the check-in time (clientLastCheckInTime, else now) and the clan's last recorded
        /// event; refused when lastEvent is a check-in of that same day. The event's Data counts the
        /// check-ins in a row, and the profile's last login for the calendar moves up to the
        /// check-in. The recorded event comes back as SerializeAsResult.
        /// </summary>
        public async System.Threading.Tasks.Task<GameClanComponent.ClanCheckInResponse> HandleClanCheckInEventichCanUpdateLastLoginTime(DBService.EventEntry lastEvent, int dayOffset, System.Threading.CancellationToken ct)
        {
            var response = new GameClanComponent.ClanCheckInResponse();
            GameClanComponent clanComponent;
            if (!GameClanComponent.GetClanComponent(out clanComponent, Session) || clanComponent.Clan == null)
            {
                response.ClanOperationResult = Ixtarex.Engine.ClanOperationResult.InvalidRequest;
                return response;
            }

            var groupId = clanComponent.Clan.Id;
            var recorded = await DBService.Get().GetLastEvent(groupId);
            ct.ThrowIfCancellationRequested();

            long checkInTime = new DateTimeOffset(clientLastCheckInTime != default(DateTime) ? clientLastCheckInTime.ToUniversalTime() : DateTime.UtcNow).ToUnixTimeSeconds();
            if (recorded.HasLastEvent && recorded.LastEvent.TimeStamp > checkInTime)
                checkInTime = recorded.LastEvent.TimeStamp;
            var checkInDate = DateTimeOffset.FromUnixTimeSeconds(checkInTime).AddDays(dayOffset);

            if (lastEvent != null && lastEvent.EvenType == DBService.EventEntry.ClanCheckIn
                && DateTimeOffset.FromUnixTimeSeconds(lastEvent.TimeStamp).UtcDateTime.Date == checkInDate.UtcDateTime.Date)
            {
                response.ClanOperationResult = Ixtarex.Engine.ClanOperationResult.InvalidRequest;
                return response;
            }

            var checkIn = new DBService.EventEntry();
            checkIn.GroupId = groupId;
            checkIn.EvenType = DBService.EventEntry.ClanCheckIn;
            checkIn.TimeStamp = checkInDate.ToUnixTimeSeconds();
            checkIn.Data = (recorded.HasLastEvent && recorded.LastEvent.EvenType == DBService.EventEntry.ClanCheckIn ? recorded.LastEvent.Data : 0) + 1;
            DBService.Get().CommitEvent(checkIn);

            if (checkInDate.LocalDateTime > LastLoginForCalendar)
                LastLoginForCalendar = checkInDate.LocalDateTime;

            response.ClanOperationResult = Ixtarex.Engine.ClanOperationResult.Success;
            response.SerializeAsResult = checkIn;
            return response;
        }

        /// <summary>
        /// Applies the change set to the profile, saves it and tells the set's callback.
        /// </summary>
        public async void ClaimReward(ProfileChangeSet changeSet)
        {
            var result = new ProfileChangeSetResult();
            try
            {
                changeSet.Apply(this);
                await SaveAsync(System.Threading.CancellationToken.None);
                result.Success = true;
            }
            catch (Exception e)
            {
                Log.Error("Claiming the reward failed: " + e);
            }
            changeSet.Done(result);
        }

        /// <summary>
        /// A gift for the player's inbox: its texts and picture, how long it can be redeemed, and
        /// the reward packs the player chooses from.
        /// </summary>
        public class GiftDefinition
        {
            public string Id;
            public string TitleText;
            public string BodyText;
            public string BackgroundPicture;
            public TimeSpan RedeemDuration;
            public List<RewardPack> Choices;
        }

        /// <summary>
        /// One choice of a gift: the rewards given together.
        /// </summary>
        public class RewardPack
        {
            public List<RewardVariation> Rewards;
        }

        /// <summary>
        /// Puts the gift in the player's inbox as a claimable message (its first choice's rewards)
        /// that can be redeemed until its redeem duration has passed.
        /// </summary>
        public void InboxReceiveGift(GiftDefinition gift)
        {
            InboxMessage inboxMessage = new InboxMessage
            {
                Id = gift.Id,
                MessageCategory = InboxMessage.Category.Inbox,
                Title = gift.TitleText,
                Message = gift.BodyText,
                From = InboxMessage.Sender.DailyGift.ToString(),
                CreationDate = DateTime.Now,
                ExpirationDate = DateTime.Now + gift.RedeemDuration,
                Rewards = gift.Choices != null && gift.Choices.Count != 0 ? new List<LevelRewardData>(gift.Choices[0].Rewards) : new List<LevelRewardData>(),
                IsClaimable = true,
            };
            if (inboxMessages == null)
                inboxMessages = new List<InboxMessage>();
            inboxMessages.Add(inboxMessage);
            NewInboxMessageDetected?.Invoke(new NewInboxMessageEventArgs(inboxMessage));
        }

        /// <summary>
        /// The message of that id in the player's inbox; null when there is none.
        /// </summary>
        public InboxMessage GetInboxMessage(string id)
        {
            return inboxMessages == null ? null : inboxMessages.Find(message => message.Id == id);
        }

        /// <summary>
        /// The messages in the player's inbox.
        /// </summary>
        public List<InboxMessage> InboxMessages
        {
            get
            {
                if (inboxMessages == null)
                    inboxMessages = new List<InboxMessage>();
                return inboxMessages;
            }
        }

        /// <summary>
        /// Puts a message from the game, with no attachment, in the player's inbox (title and body are loc ids, with
        /// their loc params) and tells the inbox listeners.
        /// </summary>
        public void AddInboxMessage(string title, string message, InboxMessage.MessageType type, params object[] locParams)
        {
            InboxMessage inboxMessage = new InboxMessage
            {
                Id = Guid.NewGuid().ToString(),
                MessageCategory = InboxMessage.Category.Inbox,
                Title = title,
                Message = message,
                From = InboxMessage.Sender.Ixtarex.ToString(),
                CreationDate = DateTime.Now,
                ExpirationDate = DateTime.Now.AddDays(99),
                TitleLocInfo = new InboxMessage.LocInfo(title, locParams),
                MessageLocInfo = new InboxMessage.LocInfo(message, locParams),
                Rewards = new List<LevelRewardData>(),
            };
            if (inboxMessages == null)
                inboxMessages = new List<InboxMessage>();
            inboxMessages.Add(inboxMessage);
            NewInboxMessageDetected?.Invoke(new NewInboxMessageEventArgs(inboxMessage));
        }

        /// <summary>
        /// Add new calendar definition.
        /// </summary>
        /// <param name="dailyLoginRewardComponent">Will be calculated when saving player state.</param>
        public void AddCalendarDefinition(DailyLoginRewardComponent dailyLoginRewardComponent)
        {

        }

        /// <summary>
        /// The game's running calendar events.
        /// </summary>
        public List<TimeLimitedCalendarEvent> GetCalendarList()
        {
            return RunningGameEvents.OfType<TimeLimitedCalendarEvent>().ToList();
        }

        /// <summary>
        /// Claims today's rewards of the running calendars of that kind (their SemID): each reward
        /// still waiting (it was sent at login) is marked claimed, the profile is saved, and the
        /// callback gets the result.
        /// </summary>
        public void ClaimCalendarRewards(string semId, Action<CalendarResult> callback = null)
        {
            foreach (TimeLimitedCalendarEvent calendar in GetCalendarList().Where(c => c.SemID == semId))
            {
                DailyLoginInfos infos;
                if (DailyLogin == null || !DailyLogin.TryGetValue(calendar.CalendarID, out infos) || infos.currentDayRewardList == null)
                    continue;
                foreach (DailyLoginRewardComponent.DailyDayReward dayReward in infos.currentDayRewardList.Where(r => r.claimState == DailyLoginStatus.Waiting))
                    dayReward.claimState = DailyLoginStatus.Claimed;
            }
            Set("DailyLogin", DailyLogin);
            _ = SaveAsync(System.Threading.CancellationToken.None);
            callback?.Invoke(new CalendarResult());
        }
    }

    /// <summary>
    /// One reason the player's profile was marked dirty.
    /// </summary>
    public class DirtyReason
    {
        public string Reason { get; private set; }

        public DirtyReason(string reason)
        {
            Reason = reason;
        }
    }
}
