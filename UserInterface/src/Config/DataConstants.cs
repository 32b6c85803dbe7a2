/*
 * Holds the shared values that UI code reads by name, grouped into static classes: web addresses,
 * view identifiers, currency, energy and reward ids, cache keys, layout values, asset paths, and
 * text colors and filters. The only code that runs here is the static field initializers of
 * Global, TextColors, DataConstants and PreloadPaths, which build RootName, the filter arrays and
 * the string arrays once, before those fields are first read. Most members are const, which the
 * compiler copies into every caller, so a changed value reaches only code that is rebuilt. The
 * static readonly and plain static fields are read at run time instead. BitmapText, for example,
 * builds its font texture path as Paths.BITMAP_FONTS plus the font name plus ".png".
 */
using Ixtarex.Util;

namespace UserInterface.Config
{
	/// <summary>
	/// Web addresses kept as compile-time constants, so each use is a plain string copied into the
	/// caller. GACHA_DROP_RATES carries a {LanguageCode} token as literal text, and no code in this
	/// class replaces it, so the string holds that token until some caller substitutes it.
	/// </summary>
	public class URLs
	{
		public const string GACHA_DROP_RATES = "https://www.studio.example/{LanguageCode}/game/sample-game/gacha/";

		// Social media
		public const string DHC_FACEBOOK = "https://www.facebook.com/SampleGameOfficial/";
		/// <summary>
		/// The query-string parameters are part of the constant itself. A caller that appends its
		/// own parameters has to join them with '&amp;' rather than '?'.
		/// </summary>
		public const string DHC_FORUMS = "https://forum.studio.example/index.php?f=2274&curpage=flist";
		public const string DHC_TWITTER = "https://twitter.com/SampleGameOfficial";
		public const string DHC_YOUTUBE = "https://www.youtube.com/channel/SAMPLE_CHANNEL_ID";
		public const string DHC_WEIBO = "https://weibo.com/0000000000/profile?profile_ftype=1&is_all=1#_0";
		public const string DHC_BILIBILI = "https://space.bilibili.com/000000000/#/";
		public const string DHC_WECHAT = "http://apps.studio.example/p/index.php/dhcpr/wechat_qrcode?follow=1";
	}


	/// <summary>
	/// Identifiers for views and menus. Each is a distinct string, and code that looks a view up by
	/// name depends on that exact spelling, so renaming a value changes which view is matched, not
	/// just the constant's name.
	/// </summary>
	public class ViewRegistry
	{
		/// <summary>
		/// The MENU_HUD family shares the "menu_hud" prefix, and each action id adds an "_action_"
		/// segment to it, e.g. MENU_HUD_ACTION_SWAP is "menu_hud_action_swap".
		/// </summary>
		public const string MENU_HUD = "menu_hud";
		public const string MENU_HUD_SKILLDETAIL = "menu_hud_skillDetail";
		public const string MENU_HUD_ACTION_SKILLCANCEL = "menu_hud_action_skillCancel";
		public const string MENU_HUD_ACTION_SWAP = "menu_hud_action_swap";
		public const string MENU_HUD_ACTION_AUTOMODE_ON = "menu_hud_action_automode_on";
		public const string MENU_HUD_ACTION_AUTOMODE_OFF = "menu_hud_action_automode_off";

		public const string MENU_ARENA = "menu_arena";
		public const string MENU_RIVALS = "menu_rivals";
		public const string MENU_MOBALOBBY = "menu_mobaLobby";
		public const string MENU_COOPMAIN = "menu_coopMain";
		public const string MENU_COOPLOBBY = "menu_coopLobby";
		public const string MENU_COOPLOBBY_GUEST = "menu_coopLobbyGuest";

		/// <summary>
		/// Unlike the other ids, MENU_CHAMPIONINVENTORY_TAB ends in '_', so anything appended to it
		/// follows the underscore directly.
		/// </summary>
		public const string MENU_CHAMPIONINVENTORY = "menu_championInventory";
		public const string MENU_CHAMPIONINVENTORY_TAB = "menu_championInventory_tab_";

		public const string MENU_COLLECTION_BOOK = "menu_collectionBook";
		public const string MENU_CHALLENGE = "menu_challenge";
		public const string MENU_GUIDE = "menu_guide";
		public const string MENU_ROADMAP = "menu_roadmap";

		/// <summary>
		/// The "_opened", "_animation" and "_result" ids extend the base id of their group, as
		/// MENU_WORLDMAP_OPENED and MENU_TOWER_OPENED do further down.
		/// </summary>
		public const string MENU_GACHA = "menu_gacha";
		public const string MENU_GACHA_OPENED = "menu_gacha_opened";
		public const string MENU_GACHA_ANIMATION = "menu_gacha_animation";
		public const string MENU_GACHA_RESULT = "menu_gacha_result";

		public const string MENU_FUSION = "menu_fusion";

		public const string MENU_HELP = "menu_help";
		public const string MENU_HINTS = "menu_hints";
		public const string MENU_CHANGENAME = "menu_changeName";
		public const string MENU_INBOX = "menu_inbox";
		public const string MENU_MAIN = "menu_main";
		public const string MENU_MOBAMODES = "menu_mobaModeSelection";
		public const string MENU_SOLOMODES = "menu_soloModes";
		public const string MENU_POWERUP = "menu_powerUp";
		public const string MENU_POWERUP_RESULT = "menu_powerUp_result";
		public const string MENU_POWERUP_GEAR = "menu_powerUp_gear";
		public const string MENU_SHOP = "menu_shop";
		public const string MENU_STARTERPACK = "menu_starterPack";
		public const string MENU_WORLDMAP = "menu_worldMap";
		public const string MENU_WORLDMAP_OPENED = "menu_worldMap_opened";
		public const string MENU_ADVENTURE = "menu_adventure";
		public const string MENU_ADVENTURE_POP_UP = "menu_adventure_pop_up";
		public const string MENU_BOSSDUNGEON = "menu_boss_dungeon";
		public const string MENU_BOSSDUNGEON_OPENED = "menu_boss_dungeon_opened";
		public const string MENU_TOWER = "menu_tower";
		public const string MENU_TEAMSELECTION = "menu_teamSelection";
		public const string MENU_TOWER_OPENED = "menu_tower_opened";
		public const string MENU_WARRIORS_SELECTION = "menu_warriors_selection";

		public const string MENU_GUILD_WAR = "menu_guild_war";
		public const string MENU_GUILD_WAR_HUB = "menu_guild_war_hub";
		public const string MENU_GUILD_WAR_BATTLE = "menu_guild_war_battle";
		public const string MENU_GUILD_WAR_DEFENSE = "menu_guild_war_defense";
		public const string MENU_GUILD_WAR_ATTACK = "menu_guild_war_attack";
		public const string MENU_GUILD_WAR_RESULT = "menu_guild_war_result";
		public const string MENU_GUILD_WAR_DETAILS = "menu_guild_war_details";
		public const string MENU_GUILD_WAR_GUARDIANS = "menu_guild_war_guardians";

		/// <summary>
		/// MENU_REWARD_POPUP sits under the victory prefix ("menu_victory_rewardPopup") even though
		/// its constant name lacks it. Search by value, not by constant name, when tracing it.
		/// </summary>
		public const string MENU_DEFEAT = "menu_defeat";
		public const string MENU_VICTORY = "menu_victory";
		public const string MENU_VICTORY_COMPLETE = "menu_victory_complete";
		public const string MENU_REWARD_POPUP = "menu_victory_rewardPopup";

		public const string MENU_GACHA_REWARD_POPUP = "menu_gacha_rewardPopup";

		public const string MENU_STAT_REPORT = "menu_stat_report";

		public const string MENU_GUILD = "menu_guild";
		public const string MENU_GUILD_HOME = "menu_guild_home";
		public const string MENU_GUILD_MEMBERS = "menu_guild_members";
		public const string MENU_GUILD_STATS = "menu_guild_stats";
		public const string MENU_GUILD_RANKING = "menu_guild_ranking";
		public const string MENU_CREATE_GUILD = "menu_createGuild";
		public const string MENU_JOIN_GUILD = "menu_joinGuild";

		/// <summary>
		/// These ids start with "ui_" instead of "menu_". Code that groups views by prefix would
		/// sort these apart from the menus.
		/// </summary>
		public const string UI_GENERICALERT = "ui_genericAlert";
		public const string UI_SYSTEMALERT = "ui_systemAlert";
		public const string UI_DEBUGALERT = "ui_debugAlert";
		public const string UI_LEVELUP = "ui_levelup";
		public const string UI_DIALOGS = "ui_dialogs";
		public const string UI_CONNECT_FACEBOOK = "ui_connect_facebook";
		public const string UI_CURRENCY_PREVIEW = "ui_currency_preview";
		public const string UI_START_WAR = "ui_startWar";

		public const string MENU_USE_HANDOVERCODE = "menu_use_handover_code";
		public const string MENU_CREATE_HANDOVERCODE_SUCCESS = "menu_create_handover_code_success";
	}


	/// <summary>
	/// Currency, energy and reward identifiers, portrait file names, shop tab keys and cache keys.
	/// Several groups reuse the same strings, so values from different groups compare equal. For
	/// example, CURRENCYCATEGORY_HARD, CURRENCYID_HARD and REWARDID_HARD are all "Hard".
	/// </summary>
	public class DataConstants
	{
		/// <summary>
		/// Category strings overlap with id strings: CURRENCYCATEGORY_PVP and
		/// CURRENCYID_PVPCURRENCY are both "Pvp". A string check alone therefore cannot tell a
		/// category from an id.
		/// </summary>
		public const string CURRENCYCATEGORY_ESSENCE = "Essence";
		public const string CURRENCYCATEGORY_GACHA = "Gacha";
		public const string CURRENCYCATEGORY_HARD = "Hard";
		public const string CURRENCYCATEGORY_PVP = "Pvp";
		public const string CURRENCYCATEGORY_SOFT = "Soft";
		public const string CURRENCYCATEGORY_SOCIAL = "Social";
		public const string CURRENCYCATEGORY_REALMONEY = "RealMoney";

		public const string CURRENCYID_HARD = "Hard";
		public const string CURRENCYID_SOFT = "Soft";
		public const string CURRENCYID_SOCIAL = "Social";
		public const string CURRENCYID_EXP = "Exp";
		public const string CURRENCYID_ESSENCE = "Essence";
		public const string CURRENCYID_PVPCURRENCY = "Pvp";
		/// <summary>
		/// The string values do not always follow the constant names: CURRENCYID_PVPTROPHY is
		/// "AsyncPVPTrophy", and CURRENCYID_SUMMON_COMMON is "SummoningStone".
		/// </summary>
		public const string CURRENCYID_PVPTROPHY = "AsyncPVPTrophy";
		public const string CURRENCYID_EVENT_CURRENCY = "EventCurrency";
		public const string CURRENCYID_REALMONEY = "RealMoney";
		public const string CURRENCYID_FREE = "Free";

		/// <summary>
		/// The summon stone and shard ids hold the same strings as the matching REWARDID_*
		/// constants below, e.g. CURRENCYID_SUMMON_RARE and REWARDID_RARE_STONE are both
		/// "RareStone". Changing one without the other makes them stop comparing equal.
		/// </summary>
		public const string CURRENCYID_SUMMON_COMMON = "SummoningStone";
		public const string CURRENCYID_SUMMON_RARE = "RareStone";
		public const string CURRENCYID_SUMMON_LEGENDARY = "LegendaryStone";
		public const string CURRENCYID_SUMMON_ULTIMATE = "UltimateStone";
		public const string CURRENCYID_SUMMON_FIRE = "FireStone";
		public const string CURRENCYID_SUMMON_WATER = "WaterStone";
		public const string CURRENCYID_SUMMON_NATURE = "NatureStone";
		public const string CURRENCYID_SUMMON_LIGHTDARK = "LightDarkStone";
		public const string CURRENCYID_SUMMON_LEGENDARY_LIGHTDARK_STONE = "LegendaryLightDarkStone";
		public const string CURRENCYID_SUMMON_RARE_SHARD = "RareShard";
		public const string CURRENCYID_SUMMON_LIGHTDARK_SHARD = "LightDarkShard";
		public const string CURRENCYID_SUMMON_LEGENDARY_SHARD = "LegendaryShard";
		public const string CURRENCYID_SUMMON_JOKER_SHARD = "JokerShard";
		public const string CURRENCYID_HEALTH_POTION = "HealthPotion";
		public const string CURRENCYID_GUILD_BANK = "GuildBankMoney";
		public const string CURRENCYID_GUILD_CURRENCY = "GuildCurrency";
		public const string CURRENCYID_OUTFIT_CURRENCY = "OutfitCurrency";
		public const string CURRENCYID_OUTFIT_CURRENCY_RARE1 = "OutfitCurrencyRare1";
		public const string CURRENCYID_OUTFIT_CURRENCY_PREMIUM = "OutfitCurrencyPremium";
		public const string CURRENCYID_OUTFIT_CURRENCY_SNK = "OutfitCurrencySNK";
		public const string CURRENCYID_CHAOS_ORB = "ChaosOrb";
		public const string CURRENCYID_CHAOS_ORB_SHARD = "ChaosOrbShard";
		public const string CURRENCYID_WAR_TOKEN = "WarToken";
		public const string CURRENCYID_COWBOY_TOKEN = "CowboyToken";
		public const string CURRENCYID_WRIT_OF_WAR = "WritOfWar";
		public const string CURRENCYID_MYSTERIOUS_SHARD = "MysteriousShard";
		public const string CURRENCYID_WATCH_AD = "WatchAd";
		public const string CURRENCYID_BRONZE_SKULL = "BronzeSkull";
		public const string CURRENCYID_SILVER_SKULL = "SilverSkull";
		public const string CURRENCYID_GOLD_SKULL = "GoldSkull";
		public const string CURRENCYID_FOX_NINJA_TOKEN = "FoxNinjaToken";
		public const string CURRENCYID_SPEED_STONE = "SpeedStone";
		public const string CURRENCYID_SPEED_SHARD = "SpeedShard";
		public const string CURRENCYID_HARD_SNK = "HardSNK";

		/// <summary>
		/// Five of these constants hold one and the same file name, and only PORTRAIT_NOT_FOUND
		/// differs. Each is still its own constant, so giving one portrait a new image means
		/// editing only that line.
		/// </summary>
		public const string PORTRAIT_NOT_FOUND = "portrait_default.png";
		public const string PORTRAIT_CUSTOMER_CARE = "bossdragon_fire_awk.png";
		public const string PORTRAIT_DAILY_GIFT = "bossdragon_fire_awk.png";
		public const string PORTRAIT_POINT_CUT = "bossdragon_fire_awk.png";
		public const string PORTRAIT_SHOP = "bossdragon_fire_awk.png";
		public const string PORTRAIT_IXTAREX = "bossdragon_fire_awk.png";


		/// <summary>
		/// ENERGYCATEGORY_ENERGY and ENERGYID_SCENARIO are both "Energy", and REWARDID_ENERGY
		/// further down matches them too.
		/// </summary>
		public const string ENERGYCATEGORY_ENERGY = "Energy";

		public const string ENERGYID_SCENARIO = "Energy";
		public const string ENERGYID_PVP = "EnergyPVP";
		public const string ENERGYID_SNK = "EnergySNK";
		public const string ENERGYID_EVENT = "EventEnergy";


		/// <summary>
		/// Reward type names end in "Reward", which sets them apart from the reward ids that
		/// follow. The one exception to the name pattern is REWARDTYPE_PLAYER_EXP, whose value is
		/// "ExpReward".
		/// </summary>
		public const string REWARDTYPE_CHAMPION = "HeroReward";
		public const string REWARDTYPE_CHAMPIONEXP = "HeroExpReward";
		public const string REWARDTYPE_CURRENCY = "CurrencyReward";
		public const string REWARDTYPE_ENERGY = "EnergyReward";
		public const string REWARDTYPE_INVENTORY_EXPANSION = "InventoryExpansionReward";
		public const string REWARDTYPE_GEAR = "GearReward";
		public const string REWARDTYPE_ROLLED_GEAR = "RolledGearReward";
		public const string REWARDTYPE_PLAYER_EXP = "ExpReward";
		public const string REWARDTYPE_PLAYER_EXP_BOOST = "XPBoostReward";
		public const string REWARDTYPE_CHAMPION_SHARDS = "ShardReward";
		public const string REWARDTYPE_CHAMPION_OUTFIT = "OutfitReward";

    /// <summary>
    /// Reward ids reuse the currency and energy strings: REWARDID_HEROXP is "Exp", like
    /// CURRENCYID_EXP, and REWARDID_ENERGYPVP is "EnergyPVP", like ENERGYID_PVP.
    /// </summary>
    public const string REWARDID_HARD = "Hard";
    public const string REWARDID_SOFT = "Soft";
    public const string REWARDID_ENERGY = "Energy";
    public const string REWARDID_HEROXP = "Exp";
    public const string REWARDID_ENERGYPVP = "EnergyPVP";

    public const string REWARDID_SUMMONING_STONE = "SummoningStone";
    public const string REWARDID_RARE_STONE = "RareStone";
    public const string REWARDID_LEGENDARY_STONE = "LegendaryStone";
    public const string REWARDID_FIRE_STONE = "FireStone";
    public const string REWARDID_WATER_STONE = "WaterStone";
    public const string REWARDID_NATURE_STONE = "NatureStone";
    public const string REWARDID_LIGHTDARK_STONE = "LightDarkStone";
    public const string REWARDID_LEGENDARY_LIGHTDARK_STONE = "LegendaryLightDarkStone";
    public const string REWARDID_ULTIMATE_STONE = "UltimateStone";


    public const string REWARDID_RARE_SHARD = "RareShard";
    public const string REWARDID_LIGHTDARK_SHARD = "LightDarkShard";
    public const string REWARDID_LEGENDARY_SHARD = "LegendaryShard";
    public const string REWARDID_JOKER_SHARD = "JokerShard";
    public const string REWARDID_MYSTERIOUS_SHARD = "MysteriousShard";


		/// <summary>
		/// The shop tab keys are dotted strings, most under the "menu." prefix. SHOP_TAB_COOP uses
		/// a "coop." key, and SHOP_TAB_HOT's value names a promo banner rather than a tab.
		/// </summary>
		public const string SHOP_TAB_ADS = "menu.shop_tab_ads";
		public const string SHOP_TAB_BLACKMARKET = "menu.shop_tab_blackmarket";
		public const string SHOP_TAB_BUNDLES = "menu.shop_tab_bundles";
		public const string SHOP_TAB_PVP = "menu.shop_tab_pvp";
		public const string SHOP_TAB_REFILL = "menu.shop_tab_refill";
		public const string SHOP_TAB_SPECIAL = "menu.shop_tab_special";
		public const string SHOP_TAB_SUBSCRIPTIONS = "menu.shop_tab_subscriptions";
		public const string SHOP_TAB_GUILD = "menu.shop_tab_guild";
		public const string SHOP_TAB_COOP = "coop.grouplobby_mode_coop";
		public const string SHOP_TAB_GUILDWAR = "menu.shop_tab_guildwar";
		public const string SHOP_TAB_EVENT = "menu.shop_tab_event";
		public const string SHOP_TAB_OUTFITS = "menu.shop_tab_outfits";
		public const string SHOP_TAB_SNK = "menu.shop_tab_snk";
		public const string SHOP_TAB_HOT = "menu.shop_promo_banner";

		public const string SHOP_TAB_ADS_REPLACEMENT = "china.shop_tab_iv_ads_replacement";		// Chinese replacement title for TAB_ADS

		public const string CHAMPION_CLASS_BOSS = "Boss";

		/// <summary>
		/// Exclusive-location values are lower-case words joined by underscores, and each is
		/// distinct.
		/// </summary>
		public const string EXCLUSIVE_LOCATION_HIDDEN = "hidden";
		public const string EXCLUSIVE_LOCATION_PAST_ARENA = "past_arena";
		public const string EXCLUSIVE_LOCATION_PAST_MOBA = "past_moba";
		public const string EXCLUSIVE_LOCATION_PAST_RELEASE_ARENA = "past_release_arena";
		public const string EXCLUSIVE_LOCATION_PAST_RELEASE_EVENT = "past_release_event";
		public const string EXCLUSIVE_LOCATION_PAST_RELEASE_EXCLUSIVE = "past_release_exclusive";
		public const string EXCLUSIVE_LOCATION_PAST_RELEASE_MOBA = "past_release_moba";
		public const string EXCLUSIVE_LOCATION_CURRENT_RELEASE_EVENT = "current_release_event";
		public const string EXCLUSIVE_LOCATION_CURRENT_EXCLUSIVE = "current_exclusive";
		public const string EXCLUSIVE_LOCATION_CURRENT_MOBA = "current_moba";
		public const string EXCLUSIVE_LOCATION_CURRENT_ARENA = "current_arena";

		/// <summary>
		/// Cache keys: most start with "UI_", but the replay, reload, failsafe, debug-spawner,
		/// auto-replay and go-on-after-loss keys do not. Two constants holding the same string
		/// would address the same entry wherever they are used as keys.
		/// </summary>
		public const string CACHE_KEY_CURRENTLEVEL = "UI_CurrentLevel";
		public const string CACHE_KEY_HAD_ACTIONPHASE = "UI_HadActionPhase";
		public const string CACHE_KEY_IS_MOBA = "UI_IsMobaActionPhase";
		public const string CACHE_KEY_MULTIPLAYER_INVITATION_ROOM_ID = "UI_MultiplayerInvitationRoomId";
		/// <summary>
		/// CACHE_KEY_MULTIPLAYER_INVITATION_GAME_MODE's value, "UI_MultiplayerGameMode", leaves out
		/// the "Invitation" part of its name.
		/// </summary>
		public const string CACHE_KEY_MULTIPLAYER_INVITATION_GAME_MODE = "UI_MultiplayerGameMode";
		public const string CACHE_KEY_MULTIPLAYER_INVITE_TYPE = "UI_MultiplayerInviteType";
		public const string CACHE_KEY_MULTIPLAYER_DIFFICULTY = "UI_MultiplayerDifficulty";
		public const string CACHE_KEY_IS_POST_ACTION_PHASE = "UI_IsPostActionPhase";
		public const string CACHE_KEY_ISFIRSTLOADING = "UI_IsFirstLoading";
		public const string CACHE_KEY_ISSPLASHPLAYING = "UI_IsSplashPlaying";
		public const string CACHE_KEY_LIVEOPS_REDIRECTION = "UI_liveOpsRedirection";
		public const string CACHE_KEY_MOBA_CURRENT_PLAYER = "UI_MobaCurrentPlayer";
		public const string CACHE_KEY_MOBA_TEAM1 = "UI_MobaTeam1";
		public const string CACHE_KEY_MOBA_TEAM2 = "UI_MobaTeam2";
		public const string CACHE_KEY_MULTIPLAYER_TEAM_REPLAY = "MultiplayerTeamReplayId";
		public const string CACHE_KEY_MULTIPLAYER_TEAM_REPLAY_MODE = "MultiplayerTeamReplayMode";
		public const string CACHE_KEY_MULTIPLAYER_TEAM_REPLAY_DIFFICULTY = "MultiplayerTeamReplayDifficulty";
		public const string CACHE_KEY_NOT_FIRST_FOCUS = "UI_NotFirstFocus";
		public const string CACHE_KEY_NOTIFICATION_REDIRECTION = "UI_NotificationRedirection";
		public const string CACHE_KEY_PREV_SCENARIO_ID = "UI_PrevScenarioId";
		public const string CACHE_KEY_PREV_SCENARIO_DIFFICULTY = "UI_PrevScenarioDifficulty";
		public const string CACHE_KEY_PREV_DUNGEON_BOSS_ID = "UI_PrevDungeonBossId";
		public const string CACHE_KEY_PREV_TOWER_ID = "UI_PrevTowerId";
		public const string CACHE_KEY_PREV_TOWER_DIFFICULTY = "UI_PrevTowerDifficulty";
		public const string CACHE_KEY_PREV_MISSION_ID = "UI_PrevMissionId";
		public const string CACHE_KEY_REDIRECTION = "UI_Redirection";
		public const string CACHE_KEY_REDIRECTION_DETAIL = "UI_RedirectionDetail";
		public const string CACHE_KEY_REDIRECTION_TAB_INDEX = "UI_RedirectionTabIndex";
		public const string CACHE_KEY_ONLINE_RELOAD_GAME_MODE = "ReloadGameModeType";
		public const string CACHE_KEY_REVENGE_HISTORY_EXPOSED = "UI_RevengeHistoryExposed";
		public const string CACHE_KEY_GUIDANCE_TAB_INDEX = "UI_GuidanceTabIndex";
		public const string CACHE_KEY_CHAT_INPUT_TEXT = "UI_ChatInputText";
		public const string CACHE_KEY_IS_FIRST_LOGIN = "UI_IsFirstLogin";
		public const string CACHE_KEY_SHOP_TAB_INDEX = "UI_ShopTabIndex";
		public const string CACHE_KEY_GUILD_ADS_DATETIME_ON_CHAT = "UI_GuildAdsDateTime";
		public const string CACHE_KEY_GACHA_CURRENCY_CHANGED = "UI_GachaCurrencyChanged";
		public const string CACHE_KEY_HACKTUTORIALFAILSAFE_FIRSTLOGIN = "HackTutorialFailsafe_FirstLogin";
		public const string CACHE_KEY_DEBUGSPAWNER_PLAYER = "DebugSpawner_Player";
		public const string CACHE_KEY_DEBUGSPAWNER_ENEMY = "DebugSpawner_Enemy";
		public const string CACHE_KEY_AUTO_REPLAY = "AutoReplay";
		public const string CACHE_KEY_GO_ON_AFTER_LOSS = "GoOnAfterLoss";

		/// <summary>
		/// The array reference is readonly, but its elements are not. Writing FAKE_HERO_IDS[i]
		/// changes the shared array for every reader. It holds four entries.
		/// </summary>
		public static readonly string[] FAKE_HERO_IDS = new string[] {
			"r10c21_01",
			"r22c09_01",
			"r21c14_01",
			"r25c17_01",
		};
	}

	/// <summary>
	/// Layout and timing values shared across views, plus the root name. The consts are copied into
	/// callers when they compile. RootName is the only static readonly field here and is the only
	/// one read at run time.
	/// </summary>
	public class Global
	{
		/// <summary>
		/// Evaluated once by Global's static initializer, which runs before RootName is first read.
		/// If RootManager.Instance is null at that moment, the ?. operator yields null and RootName
		/// stays null from then on, even after an instance appears. A later change to the root's
		/// Name is not reflected either. Reading a const member of Global does not trigger this
		/// initializer.
		/// </summary>
		public static readonly string RootName = UserInterface.Managers.RootManager.Instance?.Name;

		public const float FreemiumBarHeight = 102;

		public const float MinimizedChatHeight = 54;

		/// <summary>
		/// AnimationDurationDefault and AnimationDurationClaim use the same unit. The claim
		/// duration is five times the default (1500 / 300).
		/// </summary>
		public const float AnimationDurationDefault = 300;

		public const float AnimationDurationClaim = 1500;

		public const uint InputBlockerColor = 0x1C2334;

		/// <summary>
		/// The message of the error thrown when a value is not of the shape a setter takes.
		/// </summary>
		public const string TYPE_MISS_MATCH_ERROR = "Type mismatch";
	}

	/// <summary>
	/// Every path ends in '/', so a file name can be appended directly, as BitmapText does: font
	/// "gold" gives "./../../fonts/bitmapFonts/gold.png". Relative paths resolve against the
	/// process's current directory or whatever base a caller joins them to.
	/// </summary>
	public class Paths
	{
		public const string DATA = "./";
		public const string ASSETS = "./Menus/assets/png/";
		/// <summary>
		/// LOADED_ASSETS is ASSETS plus "_loaded/", so it lies inside the ASSETS folder. Likewise,
		/// SKILLS_DEFAULT is SKILLS plus "default/".
		/// </summary>
		public const string LOADED_ASSETS = "./Menus/assets/png/_loaded/";
		public const string VFX = "3d/VFX/menus/";
		public const string VIDEO = "Menus/video/";
		public const string BITMAP_FONTS = "./../../fonts/bitmapFonts/";
		/// <summary>
		/// These entries have no leading "./". Each is a folder name meant to be joined onto
		/// another base rather than used alone.
		/// </summary>
		public const string CHAMPIONS = "heroPortraits/";
		public const string SHOP = "shop/";
		public const string CURRENCIES = "currencies/";
		public const string ENERGIES = "energies/";
		public const string SKILLS = "skills/";
		public const string SKILLS_DEFAULT = "skills/default/";
		public const string TEMP_MOCKUPS = "../../TEMP_mockups_NO_COMMIT/";
	}

	/// <summary>
	/// Asset names listed for preloading. The single entry is a bare name with no folder or
	/// extension, unlike the entries in Paths.
	/// </summary>
	public class PreloadPaths
	{
		/// <summary>
		/// As with FAKE_HERO_IDS, only the field is readonly. Adding or replacing entries at run
		/// time changes the list for every reader.
		/// </summary>
		public static readonly string[] PRELOAD_PATHS = new string[] {
			// Alert background
			"asset_ui_alert_bg",
		};
	}

	/// <summary>
	/// Text colors written as six-digit hex values. Some names share a value while staying separate
	/// constants: BasicBlue and BasicPurple, BasicBeige and UncommonLightBrown, and
	/// UncommonDarkBrown and MainMenuBeige. Editing one does not move the other.
	/// </summary>
	public class TextColors
	{
		public const uint BasicBeige = 0xD5CCB2;
		public const uint BasicBlack = 0x3A3532;
		public const uint BasicBlue = 0x9698F4;
		public const uint BasicPurple = 0x9698F4;
		public const uint BasicWhite = 0xEAECF6;
		public const uint BasicYellow = 0xFFDD76;

		public const uint UncommonBeige = 0xFFDBBB;
		public const uint UncommonBlue = 0x808CFE;
		public const uint UncommonDarkBlue = 0x5D6C9F;
		public const uint UncommonDarkBrown = 0x8F7166;
		public const uint UncommonDarkGrey = 0x5A646A;
		public const uint UncommonDarkOrange = 0xFF731F;
		public const uint UncommonGold = 0xFFCB18;
		public const uint UncommonGreen = 0x65FA23;
		public const uint UncommonLightBlue = 0x8AAEEA;
		public const uint UncommonLightBrown = 0xD5CCB2;
		public const uint UncommonLightGrey = 0xCCC8C4;
		public const uint UncommonLightOrange = 0xFFBE4E;
		public const uint UncommonLilas = 0xD0D6F5;
		public const uint UncommonOlive = 0xD8EE95;
		public const uint UncommonPink = 0xF7BDFB;
		public const uint UncommonPurple = 0xB579E1;
		public const uint UncommonSkyBlue = 0xCADEFE;
		public const uint UncommonRed = 0xF63535;
		public const uint UncommonLightSkyBlue = 0x7AB9FF;
		public const uint UncommonLockedBlue = 0x73A5DA;
		public const uint UncommonLockedYellow = 0xEE9E37;

		public const uint FreemiumBarBlue = 0xA1BFFE;
		public const uint ShopPriceLilac = 0xC1B4EC;
		public const uint ShopBonusGreen = 0x6FFEA8;
		public const uint InventoryTabsBlue = 0x516C9B;
		public const uint MainMenuBeige = 0x8F7166;
		public const uint GachaPremium = 0x28D0EA;

		/// <summary>
		/// The BossDungeon* fields are plain static fields, not constants. They hold 0 until some
		/// code assigns them, and any later assignment is seen by every reader.
		/// </summary>
		public static uint BossDungeonLight;

		public static uint BossDungeonDark;

		public static uint BossDungeonFire;

		public static uint BossDungeonWater;

		public static uint BossDungeonNature;

		public static uint BossDungeonMagic;

		public static uint BossDungeonMagicDark;

		// Shared text filters
		public static Ixtarex.Engine.UI.Flash.Filters.Filter[] BasicShadow = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
			new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(0.6f, 0, 0, 0, 0, 4f, 4, 4, 1, false, false, false),
			new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(0x000000, 0.8f, 1f, 1f, 2f, 1, false, false),
		};

		/// <summary>
		/// Each filter array is one shared instance held in a writable static field. Reassigning
		/// the field or replacing an element affects every control that reads it. Because &lt;&lt;
		/// binds tighter than |, the color expression is 195 | (246 &lt;&lt; 8) | (28 &lt;&lt; 16),
		/// which is 0x1CF6C3: 195 is the lowest byte and 28 the highest.
		/// </summary>
		public static Ixtarex.Engine.UI.Flash.Filters.Filter[] LightBlueShadow = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
			new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(0.4f, 0, 0, 195|246<<8|28<<16, 0, 3f, 3, 3, 1, false, false, false),
			new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(0, 0, 1, 1, 2, 1, false, false),
		};

		/// <summary>
		/// The other "Large" arrays pass their color as a decimal int. They keep the same offsets,
		/// alpha and glow as each other and differ only in that value.
		/// </summary>
		public static Ixtarex.Engine.UI.Flash.Filters.Filter[] LightBlueShadowLarge = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
			new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(0.4f, 0, 0, 3945188, 0, 4f, 4, 4, 1, false, false, false),
			new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(0x000000, 0.8f, 1f, 1f, 2f, 1, false, false),
		};

		public static Ixtarex.Engine.UI.Flash.Filters.Filter[] LightGreenShadowLarge = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
			new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(0.4f, 0, 0, 6343222, 0, 4f, 4, 4, 1, false, false, false),
			new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(0x000000, 0.8f, 1f, 1f, 2f, 1, false, false),
		};

		public static Ixtarex.Engine.UI.Flash.Filters.Filter[] LightSkyBlueShadowLarge = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
			new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(0.4f, 0, 0, 8430335, 0, 4f, 4, 4, 1, false, false, false),
			new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(0x000000, 0.8f, 1f, 1f, 2f, 1, false, false),
		};

		public static Ixtarex.Engine.UI.Flash.Filters.Filter[] UncommonGreenShadowLarge = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
			new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(0.4f, 0, 0, 6683171, 0, 4f, 4, 4, 1, false, false, false),
			new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(0x000000, 0.8f, 1f, 1f, 2f, 1, false, false),
		};

		public static Ixtarex.Engine.UI.Flash.Filters.Filter[] DeepBlueShadowLarge = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
			new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(0.4f, 0, 0, 2184539, 0, 4f, 4, 4, 1, false, false, false),
			new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(0x000000, 0.8f, 1f, 1f, 2f, 1, false, false),
		};

		public static Ixtarex.Engine.UI.Flash.Filters.Filter[] DeepPurpleShadowLarge = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
			new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(0.4f, 0, 0, 7807163, 0, 4f, 4, 4, 1, false, false, false),
			new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(0x000000, 0.8f, 1f, 1f, 2f, 1, false, false),
		};

		public static Ixtarex.Engine.UI.Flash.Filters.Filter[] DeepOrangeShadowLarge = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
			new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(0.4f, 0, 0, 16353576, 0, 4f, 4, 4, 1, false, false, false),
			new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(0x000000, 0.8f, 1f, 1f, 2f, 1, false, false),
		};

		public static Ixtarex.Engine.UI.Flash.Filters.Filter[] DeepBlueNavyShadowLarge = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
			new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(0.4f, 0, 0, 3355595, 0, 4f, 4, 4, 1, false, false, false),
			new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(0x000000, 0.8f, 1f, 1f, 2f, 1, false, false),
		};

		// Gear
		public const uint GearRarityCommon = 0xEAECF6;
		/// <summary>
		/// Gear rarity colors. GearRarityCommon has the same value as BasicWhite but is its own
		/// constant.
		/// </summary>
		public const uint GearRarityMagic = 0x01A94F;
		public const uint GearRarityRare = 0x17A2C5;
		public const uint GearRarityHero = 0xD238EB;
		public const uint GearRarityLegendary = 0xE3871A;

	}
}
