/*
 * Holds the local player's profile state in one part of a partial component class. That state
 * covers currencies, heroes and gear, loadouts, guild war, arena, clan, inbox, events, ads, legal
 * consent and MOBA data, kept mostly as fields, timers and callback slots. The methods here work
 * on two pieces of shared state. A matcher-cache lookup by fed id sets playerProfileItem, which
 * GetPlayerProfileItem and the set-view callback then read; the push-notification answer updates
 * its fields through ConfigureNotifications. Profile_Refresh rebuilds the profile from the
 * template before applying the level. Several fields are static, so every instance of the
 * component shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Game
{
	[Component("Meta/Profile")]
	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, Ixtarex.Aspects.IFastAccess
	{
		#region Acheivement Events

		private EventHandler<AchievementArgs> OnReceiveAchievement;

		#endregion

		#region Black Market

		/// <summary>
		/// Created with the component, so it is never null before any load assigns a new value.
		/// </summary>
		private BlackMarketInfos blackMarketInfo = new BlackMarketInfos();

		#region Delegate

		private BuyBlackMarketItemDelegate BuyBlackMarketItemCallback;

		#endregion

		#endregion

		/// <summary>
		/// Starts null; nothing here creates it.
		/// </summary>
		private CaptchaData captchaData;

		/// <summary>
		/// Goes with lastClanCheckIn below: both carry the same attributes and record the same last
		/// retrieval, so they should be written together to stay consistent.
		/// </summary>
		[SyncReliable, TemplateIgnore]
		private string lastClaimedClanCheckIn; // item Id of last clan gift retrieved

		[SyncReliable, TemplateIgnore]
		private DateTime lastClanCheckIn; // time of last clan gift retrieved

		#region Clan

		private ClanUpdateEventDelegate ClanUpdateEventCallback;
		/// <summary>
		/// These clan DateTime fields have no initializer, so each starts as DateTime.MinValue and
		/// any comparison against the current time finds it already passed.
		/// </summary>
		private DateTime lastClanDataSync;
		private DateTime ClearClanEventNextServerCacheCallTimer;
		private DateTime NextRoundClanGiftRefreshTimer;
		private DateTime EndGiftExpirationTimer;
		private int clanEventStatusCode;
		private int currentClanEventRound;
		/// <summary>
		/// Starts null rather than empty, so reads need a null check until a list is assigned.
		/// </summary>
		private List<ClanGiftData> currentClanGifts;
		private DateTime LastClanGiftExpirationEventDate;
		private bool ReFetchClanGifts;

		private const int CLAN_GIFT_MAX_SIZE = 50;

		[SyncReliable, TemplateIgnore]
		private List<string> clanRewardsSent; // [SERVERLOGIC] clan rewards already rewarded
		private DateTime LastClanRewardNotificationDate;

		#endregion

		private int lastKnownBingoDay;

		/// <summary>
		/// Created empty; string keys use the default ordinal, case-sensitive comparer, so keys
		/// differing only in case are separate entries.
		/// </summary>
		private Dictionary<string, DailyLoginInfos> dailyChallengesLoginInfos =
			new Dictionary<string, DailyLoginInfos>();

		DateTime timeAutoSave;

		/// <summary>
		/// Not synced, unlike AdCappings below; with no initializer it starts at DateTime.MinValue,
		/// which is already past.
		/// </summary>
		public DateTime AdRewardMultiplierDisabledExpiration;

		#region Ad Cappings

		[SyncReliable]
		public Dictionary<string, AdCapping> AdCappings;

		/// <summary>
		/// The _MS suffix marks milliseconds: 20000 here and 10000 in WAIT_SYNC_MS are 20 and 10
		/// seconds.
		/// </summary>
		private const int ADSREPLACEMENT_TIMEOUT_MS = 20000;
		private const int TEST_TIMEOUT_MS = 10;
		private const int WAIT_SYNC_MS = 10000;

		#endregion

		#region DAILY RESET

		/// <summary>
		/// These public const values are copied into calling code when it compiles, so a changed
		/// count only reaches callers that are rebuilt.
		/// </summary>
		public const int DAILY_FREE_RESET_CHALLENGERS_COUNT = 1;
		public const int DAILY_FREE_DOUBLEREWARDS_COUNT = 3;
		public const int DAILY_FREE_COMMONCRATE_COUNT = 3;

		public const int DAILY_FREE_MYSTICALCRATE_COUNT = 1;

		public const int DAILY_FREE_RESET_BLACKMARKET_COUNT = 1;

		public const float REFRESH_TIME_FREE_COMMONCRATE = 20;

		#endregion

		public DateTime AdsReplacementRewardMultiplierDisabledExpiration;

		/// Used to re-export some useful information about the client that is not found in the tracking system
		#region ClientTracking Events

		private ClearCooldownTrackingDelegate ClearCooldownEvent;
		private DoubleRewardsTrackingDelegate DoubleRewardsEvent;
		private ShopFreeDailyTrackingDelegate ShopFreeDailyEvent;
		private RenewBlackmarketTrackingDelegate RenewBlackmarketEvent;

		#endregion

		private int currentCount;

		/// <summary>
		/// Both are set from the local clock when the component is constructed. Compare them
		/// against DateTime.Now, not UtcNow.
		/// </summary>
		private DateTime NextSkuScheduledUpdate = DateTime.Now;
		private DateTime PlayerProfileSynchronized = DateTime.Now;

		/// <summary>
		/// Created empty, so callers can add to it without a null check.
		/// </summary>
		private List<LoadoutHeroCollection> mainDefenses = new List<LoadoutHeroCollection>();

		/// <summary>
		/// Created empty; string keys map to whole-number amounts.
		/// </summary>
		private Dictionary<string, int> currencyLostInBattle = new Dictionary<string, int>();

		#region Guildwar

		private GuildwarData guildwarData;
		private GuildwarDefenseSection guildwarDefenseSection;
		private GuildwarDefenseLoadoutSection guildwarDefenseLoadoutSection;
		private ArenaDefenseSection arenaDefenseSection;
		private ArenaDefenseLoadoutSection arenaDefenseLoadoutSection;
		private ChampionLendingSection championLendingSection;
		/// <summary>
		/// Starts null. A CancellationTokenSource is disposable and cannot be un-cancelled once
		/// cancelled, so each cancellable run needs its own instance.
		/// </summary>
		private System.Threading.CancellationTokenSource cancelTokenSource;

		// Load and save state of the profile
		private bool allDataLoaded;
		private bool canSave;
		private bool crmInboxInitialized;
		private bool crmSocialInitialized;
		private bool LocalProfileInitialized;
		private string VersionString;
		private string minigeniusVersionString;
		private int ProfileVersion;
		private int ProfileMinigeniusVersion;
		/// <summary>
		/// The string starts as "0" while the int beside it starts as 0, so both versions agree
		/// before any load.
		/// </summary>
		private string ArenaProfileVersionString = "0";
		private int ArenaProfileVersion;

		// Arena and MOBA scores (-1: no valid score), and the debug arena score multiplier
		public int arenaScore;
		public int mobaScoreCount;
		private int debugArenaScoreValue;
		private bool isCachingGuildwar;
		/// <summary>
		/// Static, so one opponent is shared by all instances of the component, not held per
		/// profile.
		/// </summary>
		private static GuildwarOpponent guildwarOpponent;
		/// <summary>
		/// Set from the local clock at construction.
		/// </summary>
		private DateTime GW_NextSynchro = DateTime.Now;

		/// <summary>
		/// Both static, shared across instances in the same way as guildwarOpponent.
		/// </summary>
		private static int guildwarValidationReloadNumber;
		private static bool guildwarJustRestarted;

		public const string GuildWarSavedDate = "SavedDate";

		/// <summary>
		/// Holds the same text as ArenaDefenseLoadoutParamName, so both resolve to one key wherever
		/// the string alone is used.
		/// </summary>
		public const string GuildwarDefenseLoadoutParamName = "Defense";
		public const string GuildwarDefenseLoadoutParamName2 = "Defense2";

		/// <summary>
		/// The round suffixes count from zero: Round0 is the first round and Round1 the second.
		/// </summary>
		public const string GuildwarRoundLoadoutParamName = "GuildWar_Round0";
		public const string GuildwarRoundLoadoutParamName2 = "GuildWar_Round1";
		public const int GuildwarMaxAttack = 3;
		public const int GuildwarLoadoutSize = 3;

		/// <summary>
		/// Public delegate fields, so any code can replace or invoke them. They are null until
		/// assigned, so they must be invoked with a null check such as ?.Invoke.
		/// </summary>
		public Action OnGuildwarOutdated;
		public Action OnGuildwarUpdated;

		private EventHandler<GuildwarPlayedEventArgs> guildwarPlayedEventHandler;

		/// <summary>
		/// Private const, read only inside this class.
		/// </summary>
		private const int GUILDWAR_VERSION = 1;

		[SyncReliable(true)]
		public DeadChampions GW_MatchupDeadList;

		[SyncReliable]
		public DateTime GW_LastMatchupRewardCheck;

		public DateTime GW_LastDefenseRewardCheck;

		[SyncReliable]
		public int GW_WarTokenBank;

		public int GW_LastPlayedId; // for autoplay mode
		public int GW_LastPlayedPts;
		public int GW_LastSeenId; // for autoplay mode

		public string GW_AttackerFedId;
		public string GW_DefenderFedId;
		public int GW_MissionMatchupId;
		public int GW_MissionWarToken;
		public string GW_NotFoundClan;

		#region Delegates

		private GuildwarDefenseSetDelegate GuildwarDefenseSetCallback;

		#endregion

		#region Sync string Resolve & Sync

		/// <summary>
		/// GuildwarInfoSyncCache sits beside the raw _GuildwarInfoSync string that follows.
		/// </summary>
		private GuildwarInfo GuildwarInfoSyncCache;

		private string _GuildwarInfoSync;

		private DateTime GW_MissionStartTime;

		private string _GuildwarInfoSyncExtra;

		/// <summary>
		/// readonly fixes only the reference; the two names in the list can still be added to or
		/// removed at run time.
		/// </summary>
		private readonly List<string> GuildwarInfoSyncExtraFields = new List<string>{"AvatarURL", "DisplayName"};

		#endregion

		private GuildwarInfo GuildwarInfoCache;

		private GuildWarGuardian lastTriggeredMirror;
		private GuildWarGuardian guildwarAttacker;

		private GuildwarData GW_ServerOpponentsCache;
		private LeaderboarDataCache GW_LeaderboardDataCache;

		#endregion

		#region Matcher Cache
		[SyncReliable]
		private Dictionary<string, MatcherComponent.MatcherPlayerProfileItem> MatcherPlayerProfileItemCache; 

		/// <summary>
		/// Filled lazily by MatcherProfile and then kept, so every read returns the same object.
		/// </summary>
		private MatcherComponent.MatcherPlayerProfileItem matcherProfile;
		/// <summary>
		/// Null until GetPlayerProfileRequest runs; GetPlayerProfileItem returns whatever was
		/// stored last.
		/// </summary>
		private MatcherComponent.MatcherPlayerProfileItem playerProfileItem;

		/// <summary>
		/// The local player's own item as the matcher shows him (his profile, the side he is on).
		/// </summary>
		public MatcherComponent.MatcherPlayerProfileItem MatcherProfile
		{
			// The ?? assignment builds the item on the first read only, pointing back at this
			// profile. Later reads reuse it, so changes made through one read show in all others.
			get { return matcherProfile ?? (matcherProfile = new MatcherComponent.MatcherPlayerProfileItem { Profile = this }); }
		}

		/// <summary>
		/// Asks for that player's profile: the item the matcher cache holds for him becomes the
		/// current one (GetPlayerProfileItem); an item of his fed id alone when the cache has none.
		/// </summary>
		public void GetPlayerProfileRequest(string fedId)
		{
			// The item starts null so that a cache miss leaves nothing set. TryGetValue on a
			// Dictionary throws on a null key, so a null fedId fails here once the cache exists.
			// With no cache it yields an item whose FedId is null.
			MatcherComponent.MatcherPlayerProfileItem item = null;
			if (MatcherPlayerProfileItemCache == null || !MatcherPlayerProfileItemCache.TryGetValue(fedId, out item))
				item = new MatcherComponent.MatcherPlayerProfileItem { FedId = fedId };
			// Stores the reference to the cached object, not a copy, so later edits through
			// playerProfileItem change the cache entry too.
			playerProfileItem = item;
		}

		public MatcherComponent.MatcherPlayerProfileItem GetPlayerProfileItem()
		{
			// Returns null if no request has been made yet.
			return playerProfileItem;
		}

		/// <summary>
		/// Asks for that player's profile to show it on that side: the callback gets his item, on
		/// that side.
		/// </summary>
		public void GetPlayerProfileSetViewRequest(MatcherComponent.MatcherPlayerProfileItem.UserSide side, Action<MatcherComponent.MatcherPlayerProfileItem> callback, string fedId)
		{
			// Must run first, because playerProfileItem is only set by that call.
			GetPlayerProfileRequest(fedId);
			// The item is a reference type, so when it came from the cache this side stays on the
			// cache entry after the call.
			playerProfileItem.Side = side;
			// The callback runs at once on the same thread; a null callback is skipped and the
			// side is still set.
			callback?.Invoke(playerProfileItem);
		}

		#endregion


		#region Inbox

		[SyncReliable]
		private List<InboxMessage> inboxMessages;
		/// <summary>
		/// Created empty, unlike inboxMessages above, which starts null.
		/// </summary>
		public List<string> InboxMessagesArchived = new List<string>();

		private NewInboxMessageEvent NewInboxMessageDetected;
		private DateTime NewInboxMessageNextCheck;

		#endregion

		#region Arena
		
		/// <summary>
		/// Starts null until a list of opponents is assigned.
		/// </summary>
		private List<ArenaOpponent> arenaList; // chosen ArenaOpponents to select from

		[SyncReliable]
		public int ArenaCurEventId; // [COPYSERVER]

		#region Streak Rewards
		public List<string> ArenaDefeatedList; // [COPYSERVER] List of pcIdStr
		#endregion

		public int ArenaAutoPostSeason;

		public ArenaStory ArenaStats; // [COPYSERVER]

		/// <summary>
		/// arenaClanBonus starts null. arenaBaseAP and arenaBaseTP start at -1 rather than 0.
		/// </summary>
		private int arenaCooldownUpdate = 0;
		private ClanBonus arenaClanBonus = null;
		private int arenaBaseAP = -1;
		private int arenaBaseTP = -1;

		/// <summary>
		/// Both wait flags start false, and waitTimerArenaLeaderBoard starts at DateTime.MinValue.
		/// </summary>
		private bool waitSyncArenaList;
		private bool waitSyncArenaLeaderBoard;
		private DateTime waitTimerArenaLeaderBoard;

		[TemplateIgnore(true)]
		public const string ArenaDefenseLoadoutParamName = "Defense";

		[TemplateIgnore(true)]
		public const string ARENA_GROUP_NAME = "Arena_group";

		/// <summary>
		/// REVENGE_LIST_SIZE is public but the list below enforces no size itself; any cap must be
		/// applied by the code that adds.
		/// </summary>
		public const int REVENGE_LIST_SIZE = 30;
		public const int REVENGE_ATTEMPTED_EXPIRATION = 1;
		public const int REVENGE_EXPIRATION = 2;
		/// <summary>
		/// Created empty, so callers can count or iterate it without a null check.
		/// </summary>
		private List<ArenaRevengeOpponent> revengeList = new List<ArenaRevengeOpponent>();

		/// <summary>
		/// LEADERBOARD_TOP_LIMIT is 10, matching the Top10 in the stored score's name.
		/// </summary>
		const int LEADERBOARD_TOP_LIMIT = 10;
		int storedArenaLeaderboardPosition = 0;
		int storedArenaLeaderboardTop10Score = 0;

		#endregion

		private DefenseSetupDelegate DefenseSetupCallback;
		private string defenseSetType;

		#region Async

		private EventHandler<SetAsyncTeamEventArgs> SetAsyncTeamEventHandler;
		private EventHandler<AsyncPlayedEventArgs> AsyncPlayedEventHandler;

		/// <summary>
		/// Keyed by int; null until assigned.
		/// </summary>
		private Dictionary<int, CoopChampionInfo> _coopChampionUsage;

		#endregion

		#region CoopEvents

		private EventHandler CoopEventCallback;

		private string coopEvent_CSOption;
		/// <summary>
		/// Two string keys lead to an int, so a read needs both lookups and must handle a missing
		/// outer key before the inner one.
		/// </summary>
		private Dictionary<string, Dictionary<string, int>> CoopEvent_Progress;

		[SyncReliable, TemplateIgnore]
		public List<CoopEventDataState> CoopEventStates;

		private CrmStandardData crmStandardData;

		[SyncReliable]
		public DateTime LastClanEventNotificationSent;

		[TemplateIgnore(true)]
		public bool NeedToSendMigrateToUpdate6Gift;

		/// <summary>
		/// All these flags start false, the counter 0 and the wait timer at the local construction
		/// time.
		/// </summary>
		private bool CoopEvent_isClanGiftFull = false;
		private DateTime CoopEvent_waitClanGiftTimer = DateTime.Now;
		private bool CoopEvent_needFlagNotification = false;
		private bool CoopEvent_isFinishedStartOtherCoopEventOnCloudFetch = false;
		private bool CoopEvent_waitCoopPressFail = false;
		private bool CoopEvent_isRewardPending;
		private int CoopEvent_ResourcesServerRewardSize = 0;

		#endregion

		#region IAP Refund

		/// Refund-related methods

		// using List instead of HashSet as HashSet doesn't get serialized.
		// refund transaction message that they have processed
		[SyncReliable, TemplateIgnore]
		public List<string> RefundTransactions = null;
		
		// refund messages processed
		[SyncReliable, TemplateIgnore]
		public List<string> RefundMessages = null;

		// Add the refund tracking message to this list.
		// Used for the debug menu for client-side IAP refund testing.
		[SyncReliable, TemplateIgnore]
		public List<MessageContentForIAPRefundArgs> RefundTracking = null;

		private int xp;
		private bool InvadeModeReady;
		
		/// <summary>
		/// isPTRU starts false and versionPTRU at -1.
		/// </summary>
		private bool isPTRU = false;
		private int versionPTRU = -1;

		#endregion

		#region Recruit

		private int recruitedAmount;
		/// <summary>
		/// Created empty; the List has no bound of its own, so MAX_RECRUIT only applies where
		/// adding code checks it.
		/// </summary>
		public List<string> Recruits = new List<string>();
		public const int MAX_RECRUIT = 10;
		public const int MAX_RECRUIT_MAX_LEVEL = 10;

		private string privateAlias;
		private AchievementProfile achievementSection;

		private string recruiterCredential;

		private TutorialProfile tutorialSection;
		private bool tutorialReady;

		#endregion

		private Dictionary<string, int> currencyRefundLimit;

		private string wantedPlayername;

		#region Legal

		private string playerName; // This is PPC.Name - if its not present on the cloud, Wingman name is used instead
		private UserDetails userDetails = new UserDetails(); // Tracks all PII data
		[SyncReliable, TemplateIgnore, System.ComponentModel.Category("Profile")]
		public DateTime NextComplianceUpdate = DateTime.Now;
		[SyncReliable]
		public int ShowReviewPopUpCountdown;

		#endregion

		#region Ads Replacement

		private DateTime adsReplacementLastCheck;
		private AdsReplacementUserDetails adsReplacementUserDetails;

		#endregion

		#region Online Communication Methods

		bool wantsNonDevErrorMessages = false; // this will be switched on as soon as we get the "HasAccessToDebug" flag

		#endregion

		#region Champions And Gear

		#region Fields

		private PlayerStats playerStats;
		private PlayerStatsCombo playerStatsCombo;

		/// <summary>
		/// Starts null, so the cache must be built before first use.
		/// </summary>
		List<PlayerBoost> gearBoostCache = null;

		private List<HeroDef> _heroes;

		private Dictionary<string, int> heroPushItems;

		#region Loadout

		/* Party composition
		 * - loadouts/parties/loadout sets/squads/decks/teams : a set of 5 characters
		*/

		private bool loadoutsChanged = false;

		private Dictionary<string, Loadout>
			loadouts = null; // set of setups, containing sets of 5 characters with one leader in each one.

		#endregion

		#region Gear loadout

		private List<GearInstance> gear;
		private List<OutfitDef> _outfits;

		#region PvP Season Rewards

		private DateTime seasonRewardAvailable;

		#endregion

		#region Stages

		private MissionState _missionState;

		/// <summary>
		/// Two string keys lead to a Difficulty, so a lookup needs both keys and must handle a
		/// missing outer entry.
		/// </summary>
		private Dictionary<string, Dictionary<string, Difficulty>> difficultyStateCache;

		#endregion

		private List<string> oneTimeMissionsCache;

		private DateTime TeamBoostLastCompletedTime;
		private DateTime TeamBoostLastChangedTime;
		private bool TeamBoostLevelChanged;

		#endregion

		#region SSC

		private bool sscServerDown;

		#endregion

		#region Misc

		private Dictionary<string, SocialChest> _pendingChest;

		private SynchronizationFriendlyList<PendingRewardChoice> _pendingRewardChoices;

		#endregion

		#endregion

		#endregion

		#region Event list

		private EventHandler<CurrencyChangedEventArgs> CurrencyEventHandler;
		private EventHandler<EnergyChangedEventArgs> EnergyEventHandler;
		private EventHandler<EnergyChangedEventArgs> EnergyUpdateFinishedHandler;
		private EventHandler<HeroLevelUpEventArgs> HeroLevelUpEventHandler;
		private EventHandler<HeroAddXPEventArgs> HeroAddXPEventHandler;
		private EventHandler<PlayerLevelUpEventArgs> PlayerLevelUpEventHandler;
		private EventHandler<EventArgs> MissionsLoadedEvent;
		private EventHandler<EventArgs> ExpireMissionEventHandler;
		private EventHandler<EventArgs> TimeLimitedEventsLoadedEventHandler;
		private EventHandler<EventArgs> GameTimeLimitedEventHandler;
		private EventHandler<EventArgs> CrmConfigReceivedHandler;
		private EventHandler<EventArgs> ProfileLoadedEventHandler;
		private EventHandler<CrmStandardData> CrmStandardDataReceivedHandler;
		private EventHandler<ShowRewardsEventArgs> ShowRewardsEventHandler;
		private EventHandler OnVIPUpdateHandler;

		#endregion

		#region Delegates

		private HeroesStatsRefreshedDelegate HeroesStatRefreshedCallback;

		#endregion

		#region Component Variables

		private GameDatabase gameDatabase;
		private MetaComponent metaDatabase;
		private GearDataComponent gearDataComponent;
		private GuildWarDataComponent guildWarDataComponent;
		private GameplayComponent gameplayComponent;
		private FightManagerComponent fightManager;
		private InboxComponent inboxComponent;
		private AchievementComponent achievementComponent;

		private Dictionary<int, int> skillLockValues = new Dictionary<int, int>();

		/// <summary>
		/// static readonly with no initializer, so it stays DateTime.MinValue unless the static
		/// constructor sets it.
		/// </summary>
		private static readonly DateTime towerSeasonStart;

		#endregion

		#region GameTimeLimitedEvents

		/// <summary>
		/// Starts at DateTime.MinValue.
		/// </summary>
		private DateTime nextCheckEvents;
		// prevent checking for events too often

		[TemplateIgnore(true)]
		public Dictionary<string, DateTime> GameTimeLimitedEventsToUpdate;
		// list of LTE to make an extra call to RefreshEvents before storing request for upcoming events

		private List<GameTimeLimitedEventData> GameTimeLimitedEventsUpdateHelper;
		// NOTE: this var is rather ugly, but it seems there no way to LINQ directly in GameTimeLimitedEventsToUpdate Dic

		[TemplateIgnore(true)]
		public bool IsLanguageSetOnServer = false;

		#endregion

		#region Library / Collection

		private int getMasteryPoints;

		#endregion

		#region Performance optimization

		#region Delegates (Callbacks)

		private AddHeroDelegate AddHeroCallback;

		private GenericAchievementDelegate GenericAchievementCallback;

		// Achievements
		private EventHandler<InteractionItemEventArgs> OutfitEquipEventHandler;
		private EventHandler<CharacterOptionsEventArgs> CharacterOptionsHandler;
		private EvolveHeroDelegate EvolveHeroCallback;
		private PowerUpHeroDelegate PowerUpHeroCallback;
		private EventHandler<InteractionGearEventArgs> GearPowerUpHandler;
		private PowerUpGearDelegate PowerUpGearCallback;

		#endregion

		#endregion
		/// <summary>
		/// An instance flag, separate from the static boostedPowerUpRates below; setting one does
		/// not change the other.
		/// </summary>
		private bool DebugBoostedPowerUpRate = false;
		private AwakenHeroDelegate AwakenHeroCallback;

		private EventHandler<EquipGearEventArgs> GearEquipHandler;
		private EquipGearDelegate GearEquipCallback;

		private NewGearSetEvent GearSetEventCallback;

		private MilestoneCompletedEvent MilestoneCompletedHandler;

		private bool ForceSynchronizationForProfileUser;
		private bool ForceMetaGameRefreshForProfileUser;

		/// Used to pass information from the LevelUp function to the LevelUpReward function
		#region Level Up Reward Variables

		private List<LevelRewardData> levelRewardList;

		#endregion

		#region Shop
		
		private List<ShopItem> shopItemList = null;

		#region Event list

		private List<CurrencySpentArgs> currencySpentList = null; // stores currencySpent events to refund event data

		#endregion

		private bool FreeDailyStateRefreshed;

		#endregion

		#region Currency + Energy

		private Dictionary<string, int> currencies;
		private Dictionary<string, CurrencyLimit> currencyLimits;

		/// Caps that only apply when there's an event running
		private Dictionary<string, CurrencyLimit> eventCurrencyLimits;

		private Dictionary<string, EnergyData> energies;

		private EventHandler<CurrencyReceivedArgs> CurrencyReceivedEvent = null;
		private EventHandler<CurrencySpentArgs> CurrencySpentEvent = null;

		#endregion

		#region Gold Hunt Currencies

		private Dictionary<string, int> shards;

		#endregion

		#region Consumables

		private int ProfileConsumable_ChallengerSkip = 0;

		#endregion

		#region Random Loot

		/// <summary>
		/// default(RandomLootType) is the enum's zero value.
		/// </summary>
		private RandomLootType currentlyReceivingChestOfType = default(RandomLootType);

		#endregion

		#region Loot Cache

		/// <summary>
		/// Static flags, shared by every instance of the component.
		/// </summary>
		private static bool StaticProfile = false;
		private static bool checkItemOverflow = false;
		private static bool boostedPowerUpRates = false;

		#endregion

		#region IsPresent

		private List<string> pendingIAP = null;

		#endregion

		#region Various

		// Fortune Gate related data to prevent tampering by clients
		[SyncReliable, TemplateIgnore(true)]
		public Dictionary<string, DateTime> AvailableEvent;

		// LTE events data

		[SyncReliable, TemplateIgnore(true)]
		public Dictionary<string, DateTime> InMaintenanceEvent;

		// Cache for calling IsEventAvailable multiple times during the same frame
		[TemplateIgnore(true)] private Dictionary<string, bool> EventKeyServerCache;
		/// <summary>
		/// Goes with EventKeyServerCache above: both are keyed the same way, and an entry should be
		/// added or removed in both together.
		/// </summary>
		[TemplateIgnore(true)] private Dictionary<string, DateTime> EventKeyServerCacheDate;
		public const int EVENT_DATA_REFRESH_TIMER = 5; // Seconds

		#endregion

		#region ClanEvent Rewards Variables

		/// <summary>
		/// The base amounts start at 0, the reward dictionaries at null, and the expiration at the
		/// local construction time.
		/// </summary>
		private int clanEventBaseXP = 0;
		private int clanEventBaseCash = 0;
		private int clanEventBaseGold = 0;
		private Dictionary<string, int> clanEventRewardGear = null;
		private Dictionary<string, int> clanEventRewardItems = null;
		private Dictionary<string, int> clanEventRewardCurrencies = null;
		private Dictionary<string, List<string>> clanEventRewardChests = null;
		private Dictionary<string, string> clanEventRewardCoopItems = null;
		private Dictionary<int, int> clanEventVIPXPmultipliers = null;
		private DateTime clanEventRewardExpiration = DateTime.Now;
		#endregion

		#region Spending Events

		/// <summary>
		/// Instance version starting at 1; the two static versions below are also 1.
		/// </summary>
		private int eventDataStateVersion = 1;

		/// <summary>
		/// Public static and not readonly, so any code can change it for all instances at once.
		/// </summary>
		public static int SpendingEventDataStateVersion = 1;

		[SyncReliable, TemplateIgnore]
		public List<SpendingEventDataState> SpendingEventStates;

		#endregion

		#region Bingo Events

		public static int BingoEventDataStateVersion = 1;

		[SyncReliable, TemplateIgnore]
		public List<BingoEventDataState> BingoEventStates;

		[SyncReliable, TemplateIgnore]
		public Dictionary<string, KeyValuePair<int, int>> EventCurrencyDailyCaps;


		#endregion

		#region ReRoll

		private GearSubStats gearSubstatReRollCostCache;

		#endregion

		#region Client Tracking Events

		private EventHandler<ClientTrackingReRollStatcAcceptedArgs> ClientTrackingReRollStatcAcceptedEventHandler;
		#endregion
		// Vote for new character structure
		#region VoteForNewHero

		private Dictionary<string, HeroVoteCollectionInfo> heroVoteInfoCollection;

		private AcquireNewHeroDelegate AcquireNewCharacterCallback;

		//Used in order to keep track of new champion record
		private string NEW_HERO_FILE = "newHeroFile";
		/// <summary>
		/// newHeroCollection and votedHeroCollection start null; heroCollection is created empty.
		/// </summary>
		private List<string> newHeroCollection;
		private List<string> votedHeroCollection;
		private Dictionary<string, HeroCollectionInfo> heroCollection = new Dictionary<string, HeroCollectionInfo>();
		/// <summary>
		/// A separate field from heroVoteInfoCollection above: the names differ only in the case of
		/// the first letter and the value types differ.
		/// </summary>
		private Dictionary<string, HeroVotes> HeroVoteInfoCollection;

		//Used to initialize the votes and know when to refresh the vote

		[SyncReliable, TemplateIgnore(true)] public bool IsVoteInfoInitialized = false;

		/// <summary>
		/// Starts at DateTime.MinValue.
		/// </summary>
		private DateTime lastSyncAcquireVoteInfo;

		#endregion

		private string heroField;
		private string heroFieldReset;

		private int _repHeroInstance;

		#region LegalBasis

		private EventHandler ParentRequestReceivedEvent = null;
		private bool activePopup = false;

		private OutfitDataComponent outfitDataComponent;

		private LegalProfile _legalProfile;

		#region Delegates


		#endregion

		/// <summary>
		/// A nullable bool with three states: null means no value has been recorded yet, apart from
		/// true or false.
		/// </summary>
		private bool? _allNotificationsConsent = null;

		/// <summary>
		/// Private yet synced, and it starts false.
		/// </summary>
		[TemplateIgnore(true), SyncReliable]
		private bool broadcastLegalProfileChanged = false;

		#endregion

		#region LEGAL BASIS - Parental Consent (US)
		
		private int tutorialsSkipped = 0;
		
		private bool reachedLevelUpForParentalConsent = false;

		private List<string> retrievedItems;

		private HeroDef lastHeroUnlocked = null;
		/// <summary>
		/// Set from UTC, unlike the local-clock DateTime fields elsewhere here; comparisons must
		/// use DateTime.UtcNow.
		/// </summary>
		private DateTime cantConsumeUntil = DateTime.UtcNow;


		/// <summary>
		/// A System.Threading.Timer with no reference left can be garbage-collected, so this field
		/// keeps it alive. It is disposable.
		/// </summary>
		private System.Threading.Timer resetChampionLendingTimer;


		#endregion
		/// <summary>
		/// isCreated and isLoaded both start false.
		/// </summary>
		protected bool isCreated = false;
		private bool isLoaded = false;
		protected string filename;
		private string saveGameDir;

		#region MOBA
		private EndMobaDelegate EndMobaCallback;

		private EventHandler<MobaRewardEventArgs> MobaRewardEventHandler;
		private EventHandler<MultiplayerSetReplayInfoEventArgs> MultiplayerSetReplayInfoEventHandler;

		private MatchmakingScoreRange _eloScoreRange;

		private string mobaLoadout_Type;
		private string mobaLoadout_ItemId;
		private string mobaLoadout_CSOption;
		private string mobaLoadout_Accessory1;
		private string mobaLoadout_Accessory2;
		/// <summary>
		/// Starts false; the related unlock fields below have no initializer and start false or 0.
		/// </summary>
		private bool mobaUnlocked = false;

		[TemplateIgnore(true)]
		public const string MOBA_GROUP_NAME = "Moba_group";

		private bool mobaPracticeModeUnlocked;

		private MOBADataComponent mobaDataComponent;
		

		private EventDurationInfo mobaEventInfo;

		/// <summary>
		/// Static, so it holds across all instances of the component.
		/// </summary>
		private static bool SkipMissionForMoba;
		private bool mobaWillBeUnlocked;
		private bool mobaShowGlow;
		private int mobaUnlockMissionId;
		private int mobaUnlockMission;

		[TemplateIgnore(true)]
		public bool DisableEloScore = false;
		#endregion

		/// <summary>
		/// Both created empty; validationCheats stores unsigned ints.
		/// </summary>
		private List<Ixtarex.Engine.RequestResult> validationCheatsResults = new List<Ixtarex.Engine.RequestResult>();
		private List<uint> validationCheats = new List<uint>();

		#region Rivals
		private bool _finishedTutorial;
		private EventHandler OnRivalAvailableUpdateHandler;
		private int riv;
		private int mobile_enabled;
		private MobaSection mobaSection;
		private ChatSection chatSection;
		private MobaInfo mobaInfo;
		private LeaderboardProfile leaderboardSection;
		private EventHandler CoreCommonNetworkDisconnectedEvent;
		private EventHandler<string> MobileStateToRivalEvent;
		#endregion
		private string changeDatacenter;
		private string autoReplayUnlockBoard;

		/// <summary>
		/// 3600 seconds, one hour.
		/// </summary>
		private TimeSpan timerLimit = TimeSpan.FromSeconds(3600);
		private DateTime nextSaveDate;
		/// <summary>
		/// Starts false; nextSaveDate starts at DateTime.MinValue.
		/// </summary>
		private bool autoSave = false;

		[TemplateIgnore]
		private List<DateTime> LastVictories = new List<DateTime>();

		[TemplateIgnore]
		private List<DateTime> LastDefeats = new List<DateTime>();

		[TemplateIgnore]
		private List<DateTime> LastSessions = new List<DateTime>();
		
		private DateTime CrmConfigRefreshTimer;
		
		#region IsPresent

		/// <summary>
		/// Starts false, with its trial counter at 0.
		/// </summary>
		private bool NeedsManualSaveForIapInProgress = false;
		private int NeedsManualSaveIapInProgressTrials = 0;

		#endregion

		#region Daily

		private string DailyConfig;

		#endregion

		#region Daily Calendar
		/// <summary>
		/// Null until a timer is assigned; while assigned it keeps the timer reachable.
		/// </summary>
		System.Threading.Timer DailyCalendarTimer;
		#endregion

		#region China Colisseum

		[TemplateIgnore]
		private int ChinaReset = 0;

		#endregion

		#region Cascade

		Dictionary<string, CascadeItem> cascadeItemRewards;
		Dictionary<string, List<DateTime>> cascadeLoginRewardsClaimed; // Stores the days when users have claimed 
		List<FriendGift> cachedCascadeGifts;
		#endregion

		#region CRM System

		/// <summary>
		/// Synced counters and flags: the count, the date of the last request and the answer.
		/// </summary>
		[SyncReliable, TemplateIgnore] public int AskedForPushNotificationsCount;
		[SyncReliable, TemplateIgnore] public DateTime AskedForPushNotificationsDate;
		[SyncReliable, TemplateIgnore] public bool HasAcceptedPushNotifications;

		/// <summary>
		/// The notifications kept for the player (the game's temporary notifications among them), scheduled by the
		/// game's notification component.
		/// </summary>
		[TemplateIgnore] public List<object> Notifications = new List<object>();

		/// <summary>
		/// The player's event scores not yet rewarded, posted once the profile is loaded.
		/// </summary>
		[TemplateIgnore] public List<UnrewardedEventData> UnrewardedEvent = new List<UnrewardedEventData>();

		/// <summary>
		/// The player's rebirth points.
		/// </summary>
		public RebirthData Rebirth { get; } = new RebirthData();

		/// <summary>
		/// A small holder whose property the Rebirth getter exposes. The getter has no setter, so
		/// the instance is never replaced, though FreeRebirthPoints can still change.
		/// </summary>
		public class RebirthData
		{
			public int FreeRebirthPoints { get; set; }
		}

		/// <summary>
		/// The defense the player set up: its team, one char a hero id.
		/// </summary>
		[TemplateIgnore] public DyingAbyssData dyingAbyssData = new DyingAbyssData();

		/// <summary>
		/// Created with the component, so dyingAbyssData starts non-null. The team string starts
		/// empty rather than null.
		/// </summary>
		public class DyingAbyssData
		{
			public string DefenceTeamString = string.Empty;
		}

		/// <summary>
		/// The profile made anew from the default template (a reset), at that player level.
		/// </summary>
		public void Profile_Refresh(int level)
		{
			// The template is applied first so that the level set next is not overwritten by the
			// template's own value.
			CreateLocalProfileFromTemplate();
			Level = level;
		}

		/// <summary>
		/// Push notifications accepted or not; resetSettings clears the kept notifications.
		/// </summary>
		public void ConfigureNotifications(bool enabled, bool resetSettings)
		{
			// The flag is always written. The kept list is cleared only when resetSettings is
			// true.
			HasAcceptedPushNotifications = enabled;
			if (resetSettings)
				Notifications.Clear();
		}

		/// <summary>
		/// The player's answer to the game's push-notification request: the request is counted and
		/// dated, and the notifications are on or off as answered.
		/// </summary>
		public void SendPushNotificationRequestAnswer(bool accepted)
		{
			// The count goes up on every answer, accepted or not.
			AskedForPushNotificationsCount++;
			// Stored in UTC.
			AskedForPushNotificationsDate = DateTime.UtcNow;
			// Passes false, so kept notifications stay even when the player declines.
			ConfigureNotifications(accepted, false);
		}

		/// <summary>
		/// Synced string ids; no initializer, so they start null.
		/// </summary>
		[SyncReliable, TemplateIgnore] public string CurrentItemId;
		[SyncReliable, TemplateIgnore] public string LastItemId;
		[SyncReliable, TemplateIgnore] public bool HasNewItemsAfterRestartingApp;
		private bool hasNewItemsInInboxAfterRestartingApp;

		#endregion

		/// Contains the list of everything related to ad
		#region Ads
		private Dictionary<string, int> adItems;
		/// <summary>
		/// Both dictionaries start null and the three ad counters start at 0.
		/// </summary>
		private Dictionary<string, int> arenaListClearedReward;
		private int adRefreshBlackMarket;
		private int adSkipChallenger;
		private int adDoubleReward;

		#region Events
		private AdsRewardReceivedDelegate AdsRewardReceivedDoubleRewardsCallback;
		private AdsRewardReceivedDelegate AdsRewardReceivedValidationCallback;

		private AdRefreshBlackMarketDelegate AdRefreshBlackMarketCallback;
		private AdSkipChallengerReceivedDelegate AdSkipChallengerReceivedCallback;
		private AdDoubleRewardDelegate AdDoubleRewardCallback;
		#endregion
		#endregion

		#region Viewer Reward

		[SyncReliable, TemplateIgnore]
		public bool IsGoogleRedeem;

		#region Tracking Events

		private IrisRedeemTrackingDelegate IrisRedeemTrackingCallback;
		private TwitchRedeemTrackingDelegate TwitchRedeemTrackingCallback;

		#endregion

		/// <summary>
		/// Declared with the String alias, which is the same type as string.
		/// </summary>
		private String RedeemTest;
		#endregion
		/// Code to process the purchase of an item from store
		#region Buy From Shop

		#region Delegates

		private BuyItemFromShopDelegate BuyItemFromShopCallback;

		#endregion

		#endregion

		/// <summary>
		/// Public const, so callers compile in this text.
		/// </summary>
		public const string AdsAchievementTabName = "ads";

		#region Deferred Achievements

		/// <summary>
		/// Created empty. The flag beside it starts false.
		/// </summary>
		public List<DeferredRecruitAchievement> DeferredRecruitAchievements = new List<DeferredRecruitAchievement>();
		private bool IsUpdatingDeferredRecruitAchievements = false;

		#endregion

		/// <summary>
		/// These gacha collections start null.
		/// </summary>
		private List<GachaData> visibleGachas;

		private Dictionary<string, int> summonChampions;

		private SummonChampion summonedChampions;

		private Dictionary<string, GachaLastResults> gachaPullResults;
		
		private Dictionary<string, bool> skipedPullAnimation;

		#region Show Continue Popup
		/// <summary>
		/// An int starting at 0, not a bool.
		/// </summary>
		private int ShouldContinuePopupShown = 0;
		#endregion

		#region Retry Transaction
		/// <summary>
		/// Both start false.
		/// </summary>
		private bool RetryTransaction_ShowRetry = false;
		private bool RequiredTransaction = false;
		#endregion

		#region Counting Stat Variables (used to detect when the player can retake a feature)
		/// <summary>
		/// A separate counter from currentCount above.
		/// </summary>
		private int count;

		private string userId;

		private List<string> Trackings;


		private bool AttributionRequestExecuted;
		private RecruitPlayerDelegate RecruitPlayerCallback;
		private RecruitAchievementDelegate RecruitAchievementCallback;

		#endregion

		#region Twitch
		/// <summary>
		/// Created empty; a List accepts duplicate pool names unless the adding code checks.
		/// </summary>
		public List<string> RedeemedTwitchCouponPools = new List<string>();

		#endregion

		#region Async Pvp Story
		/// <summary>
		/// Starts null.
		/// </summary>
		private Dictionary<string, AllScenarios> asyncPvpSavedStories;
		
		#endregion

		#region Rush Confirmation Popup

		[SyncReliable, TemplateIgnore]
		public DateTime RushConfirmationAdventureDisabledExpiration;

		[SyncReliable, TemplateIgnore]
		public DateTime RushConfirmationDungeonDisabledExpiration;

		private bool ConsumedEnergyAfterTimerExpired = false;
		private NewScenarioReceivedEvent NewScenarioReceived;
		private RivalAvailableTimer GameModeAvailabilityTimer;
		
		#endregion
		#region Rival Available Popup
		private NewRivalReceivedEvent NewRivalStateReceived;
		#endregion
		#region Start Mission

		private StartMissionDelegate StartMissionCallback;
		/// <summary>
		/// Starts null.
		/// </summary>
		private List<ArenaLoadoutCache> ArenaLoadoutServerCache;
		
		private string selectedLevel;
		private LoadoutHeroCollection selectedTeam;

		/// <summary>
		/// The hero team the player has selected for the next fight.
		/// </summary>
		public LoadoutHeroCollection CurrentTeam { get { return selectedTeam; } set { selectedTeam = value; } }
		/// <summary>
		/// Starts null until a game mode is stored.
		/// </summary>
		private string prevGameMode;
		#endregion

		[SyncReliable]
		public string LevelToLoad;

		/// <summary>
		/// Both clan bonuses start null.
		/// </summary>
		private ClanBonus clanBonus;
		private ClanBonus guildClanBonus;

		private EndMissionDelegate EndMissionCallback;
		#region AI Pvp

		/// <summary>
		/// A nullable int: null means no score is stored, which is distinct from a score of 0.
		/// </summary>
		private int? storedMobaScore;
		/// <summary>
		/// A list of lists; each inner list is its own object and must be created before ints are
		/// added to it.
		/// </summary>
		private List<List<int>> storedMobaAccountOpponents;
		private Dictionary<string, int> storedMobaStreakData;
		#endregion

		#region UserDetailsChangedEvent

		/// <summary>
		/// Static, so one map serves every instance of the component.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		private UserDetailsChangedChangedDelegate OnUserDetailsChangedCallback;

		#endregion
	}
}
