/*
 * Holds the data that a mission's start and end pass around, and the definitions of the levels
 * they run on. StartMissionResult answers a mission start and StartGuildWarMissionResult a
 * guild-war start. EndMissionArgs, a TransactionArgs, holds a finished run's figures.
 * MissionResult, a TransactionResult, holds an outcome with its rewards, and
 * ClaimScenarioMissionResult answers a scenario-mission claim. LevelData and its subclasses
 * describe a playable level, and each holds a list of DifficultyData giving that level's cost,
 * loot and loadouts per difficulty. Nearly every member is a plain property over a private field,
 * and no instance shares state with another.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Ixtarex.Collections;
using Ixtarex.OnlinePlatform;
using Ixtarex.DeltaDNA;

namespace Game
{
    /// <summary>
    /// Argument bag for a transaction, filled through setters before use. The constructor sets
    /// nothing, so every dictionary and list starts null rather than empty, the two percentages
    /// start at 0f, the flags start false and ChampionEventCompletedRounds starts null. The
    /// receiving side must treat null collections as absent data. No setter validates or copies its
    /// value, so a caller that keeps changing a dictionary after assigning it also changes what
    /// this object holds.
    /// </summary>
    public class EndMissionArgs : TransactionArgs
    {
        private MissionResult.Status status;
        private bool playAnimation;
        private string tutoFailId;
        /// <summary>
        /// Keyed and valued by int; this class gives no meaning to either side and checks no
        /// bounds.
        /// </summary>
        private Dictionary<int, int> skillLockValueDict;
        /// <summary>
        /// Stored as given, with no clamping to 0–100 or 0–1 here, so producer and consumer must
        /// agree on the scale.
        /// </summary>
        private float randomLootPercentageCollected;
        private float destructibleLootPercentageCollected;
        /// <summary>
        /// Earned and spent counts live in separate maps keyed by string, so the same key may
        /// appear in both with independent values.
        /// </summary>
        private Dictionary<string, int> potionsEarned;
        private Dictionary<string, int> potionsSpent;
        /// <summary>
        /// Nullable: null, the default, stays distinct from 0, so a count of zero must be assigned
        /// explicitly to be seen as one. MissionResult.CompletedRounds has the same int? type.
        /// </summary>
        private int? championEventCompletedRounds;
        /// <summary>
        /// Same types as MissionResult's GuildWarRoundResults and GuildWarDeathCount, so values can
        /// be assigned across without conversion; such an assignment shares the same list or map
        /// instance rather than copying it.
        /// </summary>
        private List<bool> guildWarRoundResults;
        private Dictionary<int, int> guildWarDeathCount;
        /// <summary>
        /// A string, unlike the int Level of RivalData and ArenaData.
        /// </summary>
        private string level;
        private Dictionary<string, string> achievements;
        private bool useSpeedStone;
        private bool isAutoReplay;
        public MissionResult.Status Status {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        /// <summary>
        /// Plain pass-through to playAnimation. This accessor, like most in the file, carries
        /// MethodImplOptions.NoInlining, which stops the JIT from inlining it, so each get or set
        /// is a real call.
        /// </summary>
        public bool PlayAnimation {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return playAnimation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { playAnimation = value; }
        }
        public string TutoFailId {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return tutoFailId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { tutoFailId = value; }
        }
        public Dictionary<int, int> SkillLockValueDict {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return skillLockValueDict; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { skillLockValueDict = value; }
        }
        public float RandomLootPercentageCollected {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return randomLootPercentageCollected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { randomLootPercentageCollected = value; }
        }
        public float DestructibleLootPercentageCollected {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return destructibleLootPercentageCollected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { destructibleLootPercentageCollected = value; }
        }
        public Dictionary<string, int> PotionsEarned {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return potionsEarned; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { potionsEarned = value; }
        }
        public Dictionary<string, int> PotionsSpent {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return potionsSpent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { potionsSpent = value; }
        }
        public int? ChampionEventCompletedRounds {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return championEventCompletedRounds; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { championEventCompletedRounds = value; }
        }
        public List<bool> GuildWarRoundResults {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return guildWarRoundResults; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { guildWarRoundResults = value; }
        }
        public Dictionary<int, int> GuildWarDeathCount {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return guildWarDeathCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { guildWarDeathCount = value; }
        }
        public string Level {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return level; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { level = value; }
        }
        public Dictionary<string, string> Achievements {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return achievements; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { achievements = value; }
        }
        public bool UseSpeedStone {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return useSpeedStone; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { useSpeedStone = value; }
        }
        public bool IsAutoReplay {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isAutoReplay; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isAutoReplay = value; }
        }
        /// <summary>
        /// Empty body, and the class has no field initializers, so construction leaves every member
        /// at its type's default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EndMissionArgs()
        {
        }
    }

    /// <summary>
    /// Answer to a start-mission transaction. SubStatus holds the start-specific outcome on top of
    /// what the TransactionResult base reports. The other members describe the fight being set up:
    /// clan stat bonuses, opponent, defense team and the heroes to spawn. Property-backed members
    /// and public fields sit side by side, and whoever builds the result sets both kinds directly.
    /// </summary>
    public class StartMissionResult : TransactionResult
    {
        private StartMissionStatus subStatus;
        /// <summary>
        /// Keyed by Stats.Type, so each stat has at most one StatValue bonus; null until set.
        /// </summary>
        private Dictionary<Stats.Type, StatValue> clanBonus;
        private string tutorialStep;
        private string arenaOpponentName;
        private string defenseTeamId;
        /// <summary>
        /// A single LoadoutHeroCollection, where StartGuildWarMissionResult holds a list of them.
        /// </summary>
        private LoadoutHeroCollection spawnInfos;
        /// <summary>
        /// Defaults to 0 like every unset int here; nothing in this class derives it.
        /// </summary>
        private int brNeeded;
        public StartMissionStatus SubStatus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return subStatus; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { subStatus = value; }
        }
        public Dictionary<Stats.Type, StatValue> ClanBonus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return clanBonus; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { clanBonus = value; }
        }
        public string TutorialStep {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return tutorialStep; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { tutorialStep = value; }
        }
        public string ArenaOpponentName {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return arenaOpponentName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { arenaOpponentName = value; }
        }
        public string DefenseTeamId {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return defenseTeamId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { defenseTeamId = value; }
        }
        public LoadoutHeroCollection SpawnInfos {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return spawnInfos; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { spawnInfos = value; }
        }
        public int BRNeeded {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return brNeeded; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { brNeeded = value; }
        }
        /// <summary>
        /// The mission and scenario started, whether the player's spins are used up, whether a new
        /// save was made, and whether the interface must not redirect on its own.
        /// </summary>
        public string strMission;
        public string strScenario;
        public bool currentSpinsExhausted;
        public bool isNewSave;
        public bool avoidAutoredirect;
        /// <summary>
        /// An arena fight, and a revenge fight with the id of the fight it avenges (-1: none).
        /// </summary>
        public bool IsArena { get; set; }
        public bool IsRevenge { get; set; }
        public int RevengeId { get; set; } = -1;
        /// <summary>
        /// Empty body; only the RevengeId initializer has run by now, so a fresh result reads
        /// RevengeId -1, IsArena and IsRevenge false, BRNeeded 0, and null strings and collections.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StartMissionResult()
        {
        }
    }

    /// <summary>
    /// Guild-war counterpart of StartMissionResult, with its own GuildWarMissionStatus sub-status.
    /// It has no DefenseTeamId, BRNeeded or revenge members, holds SpawnInfos as a list of
    /// LoadoutHeroCollection instead of one, and adds DefenseGuardianSkills. The two types share no
    /// base besides TransactionResult, so code handling both must branch on the concrete type.
    /// </summary>
    public class StartGuildWarMissionResult : TransactionResult
    {
        private GuildWarMissionStatus subStatus;
        private Dictionary<Stats.Type, StatValue> clanBonus;
        private string tutorialStep;
        private string arenaOpponentName;
        /// <summary>
        /// One LoadoutHeroCollection per list entry; null until assigned, and its order is whatever
        /// the producer set.
        /// </summary>
        private List<LoadoutHeroCollection> spawnInfos;
        /// <summary>
        /// String keys mapped to int values; null until set.
        /// </summary>
        private Dictionary<string, int> defenseGuardianSkills;
        public GuildWarMissionStatus SubStatus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return subStatus; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { subStatus = value; }
        }
        public Dictionary<Stats.Type, StatValue> ClanBonus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return clanBonus; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { clanBonus = value; }
        }
        public string TutorialStep {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return tutorialStep; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { tutorialStep = value; }
        }
        public string ArenaOpponentName {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return arenaOpponentName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { arenaOpponentName = value; }
        }
        public List<LoadoutHeroCollection> SpawnInfos {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return spawnInfos; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { spawnInfos = value; }
        }
        public Dictionary<string, int> DefenseGuardianSkills {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return defenseGuardianSkills; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { defenseGuardianSkills = value; }
        }
        /// <summary>
        /// Empty body; every member stays at its default until set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StartGuildWarMissionResult()
        {
        }
    }

    /// <summary>
    /// Answer to claiming a scenario mission. Unlike the other results here it derives from
    /// UserInterfaceRequestResponse, not TransactionResult, and carries only its sub-status and a
    /// reward list.
    /// </summary>
    public class ClaimScenarioMissionResult : UserInterfaceRequestResponse
    {
        private ClaimScenarioMissionStatus subStatus;
        /// <summary>
        /// Same List&lt;LevelRewardData&gt; shape as MissionResult.Rewards and
        /// DifficultyData.FirstTimeRewards; null until assigned.
        /// </summary>
        private List<LevelRewardData> rewards;
        public ClaimScenarioMissionStatus SubStatus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return subStatus; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { subStatus = value; }
        }
        public List<LevelRewardData> Rewards {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return rewards; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { rewards = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ClaimScenarioMissionResult()
        {
        }
    }

    /// <summary>
    /// Outcome of a mission: its status, rewards, rounds done and per-round guild-war data, plus
    /// chat info, an animation flag and a level-up flag.
    /// </summary>
    public class MissionResult : TransactionResult
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order: Success 0, Failed 1,
        /// Abandonned 2, InvalidId 3, EventOver 4, Error 5, Undefined 6. Inserting or reordering
        /// members shifts every later value, which breaks any numeric status that was stored or
        /// sent.
        /// </summary>
        public enum Status
        {
            Success,
            Failed,
            Abandonned,
            InvalidId,
            EventOver,
            Error,
            Undefined
        }

        /// <summary>
        /// Defaults to Status.Success, the enum's 0, not to Undefined, so a MissionResult built
        /// without setting StatusCode reads as a success.
        /// </summary>
        private Status statusCode;
        /// <summary>
        /// Public field rather than a property, so it has no accessor; null until assigned.
        /// </summary>
        public PlayerProfileComponent.ResponseChatInfo ChatInfo;
        private List<LevelRewardData> rewards;
        /// <summary>
        /// int?: null when unset, which stays distinct from 0 rounds.
        /// </summary>
        private int? completedRounds;
        private bool playAnimation;
        private List<bool> guildWarRoundResults;
        private Dictionary<int, int> guildWarDeathCount;
        public Status StatusCode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return statusCode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { statusCode = value; }
        }
        public List<LevelRewardData> Rewards {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return rewards; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { rewards = value; }
        }
        public int? CompletedRounds {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return completedRounds; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { completedRounds = value; }
        }
        public bool PlayAnimation {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return playAnimation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { playAnimation = value; }
        }
        public List<bool> GuildWarRoundResults {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return guildWarRoundResults; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { guildWarRoundResults = value; }
        }
        public Dictionary<int, int> GuildWarDeathCount {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return guildWarDeathCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { guildWarDeathCount = value; }
        }
        /// <summary>
        /// Empty body. The Victory and Defeat properties below call this through an object
        /// initializer on every read. Each read therefore yields a new object, and changing one
        /// returned result never alters another. Only StatusCode differs from a plain new
        /// MissionResult().
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MissionResult()
        {
        }

        /// <summary>
        /// Whether the mission's level-up option is to be ignored (the team's power mismatched the
        /// mission's), as the game server answers it.
        /// </summary>
        public bool ShouldLevelUpOptionIgnore { get; set; }

        /// <summary>
        /// A won mission's result (Success).
        /// </summary>
        public static MissionResult Victory { get { return new MissionResult { StatusCode = Status.Success }; } }

        /// <summary>
        /// A lost mission's result (Failed).
        /// </summary>
        public static MissionResult Defeat { get { return new MissionResult { StatusCode = Status.Failed }; } }
    }

    /// <summary>
    /// Settings for one difficulty of a level: the energy it costs (EnergyId and EnergyQty), its
    /// loot sources, menu loadout, capacity, dialogue, gear limits and first-clear rewards. The
    /// string names LootTableGroup and RandomLootDataTable sit beside the public LootTables,
    /// RandomLootData and Loadouts fields. This class never fills those fields from the names, so
    /// they stay null until other code assigns them.
    /// </summary>
    public class DifficultyData
    {
        /// <summary>
        /// A free-form string, separate from the Difficulty-typed Level.
        /// </summary>
        private string type;
        private Difficulty level;
        private string energyId;
        /// <summary>
        /// Amount of the energy named by EnergyId; stored as given with no sign check, so 0 or a
        /// negative value is kept.
        /// </summary>
        private int energyQty;
        private string lootTableGroup;
        private string randomLootDataTable;
        private string menuLoadout;
        private int capacity;
        private string dialogueIDTable;
        private List<DialogComponent.DialogMission> dialogMission;
        /// <summary>
        /// Public field with no backing property; defaults to TimeSpan.Zero until assigned.
        /// </summary>
        public TimeSpan CooldownTimeSpan;
        /// <summary>
        /// The int? and Rarity.Type? members from here use null for "not set", so 0 or an enum's
        /// first value stays a real setting distinct from absent.
        /// </summary>
        private int? floor;
        private bool hasBossPreview;
        private Rarity.Type? gearsMaxRarity;
        private int? gearsMaxTiers;
        private int? indexSlot;
        /// <summary>
        /// Null until assigned, and an empty list is a different state from null, so check both
        /// before treating a difficulty as having no first-clear rewards.
        /// </summary>
        private List<LevelRewardData> firstTimeRewards;
        /// <summary>
        /// Assigning the same list to two difficulties shares it, so a change made through one is
        /// seen by the other.
        /// </summary>
        public List<LootTable> LootTables;
        public RandomLootData RandomLootData;
        public List<LoadoutData> Loadouts;
        private int speedStonesQty;
        public string Type {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return type; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { type = value; }
        }
        public Difficulty Level {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return level; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { level = value; }
        }
        public string EnergyId {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return energyId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { energyId = value; }
        }
        public int EnergyQty {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return energyQty; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { energyQty = value; }
        }
        public string LootTableGroup {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return lootTableGroup; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { lootTableGroup = value; }
        }
        public string RandomLootDataTable {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return randomLootDataTable; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { randomLootDataTable = value; }
        }
        public string MenuLoadout {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return menuLoadout; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { menuLoadout = value; }
        }
        public int Capacity {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return capacity; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { capacity = value; }
        }
        public string DialogueIDTable {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return dialogueIDTable; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { dialogueIDTable = value; }
        }
        public List<DialogComponent.DialogMission> DialogMission {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return dialogMission; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { dialogMission = value; }
        }
        public double CooldownHours {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        public int? Floor {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return floor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { floor = value; }
        }
        public bool HasBossPreview {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hasBossPreview; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { hasBossPreview = value; }
        }
        public Rarity.Type? GearsMaxRarity {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return gearsMaxRarity; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { gearsMaxRarity = value; }
        }
        public int? GearsMaxTiers {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return gearsMaxTiers; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { gearsMaxTiers = value; }
        }
        public int? IndexSlot {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return indexSlot; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { indexSlot = value; }
        }
        public List<LevelRewardData> FirstTimeRewards {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return firstTimeRewards; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { firstTimeRewards = value; }
        }
        public int SpeedStonesQty {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return speedStonesQty; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { speedStonesQty = value; }
        }
        /// <summary>
        /// Empty body; every member starts at its default, with Level at the Difficulty enum's 0
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DifficultyData()
        {
        }
    }

    /// <summary>
    /// Adds no members; the subtype only tells a MissionDifficulty apart from a DungeonDifficulty
    /// by type. Either can sit in LevelData.Difficulties, since that list holds DifficultyData.
    /// </summary>
    public class MissionDifficulty : DifficultyData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MissionDifficulty()
        {
        }
    }

    /// <summary>
    /// Like MissionDifficulty, it has no members of its own and is distinguished only by type.
    /// </summary>
    public class DungeonDifficulty : DifficultyData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DungeonDifficulty()
        {
        }
    }

    /// <summary>
    /// Base description of a playable level: its kind, scenario and mission names, level path,
    /// hints, difficulty list and three load-state properties. Mission, dungeon, co-op dungeon,
    /// rival and arena data derive from it. Scenario is its only virtual member, so a subclass may
    /// override it, though none here does.
    /// </summary>
    public class LevelData
    {
        private string type;
        private string scenario;
        private string mission;
        private string difficultyGroup;
        private LevelType levelType;
        private string levelPath;
        private string objectiveStringIdOverride;
        private bool isDebug;
        private string missionTipStringID;
        private List<string> loadingHintId;
        private bool isRepeatable;
        private string bossSkillOverrideTable;
        public List<SkillData> BossSkillOverride;
        /// <summary>
        /// May hold MissionDifficulty or DungeonDifficulty instances; null until assigned,
        /// including after the guild-war constructor.
        /// </summary>
        public List<DifficultyData> Difficulties;
        private string[] _tutoVersionTokens;
        private string _exclusiveTutoVersion;
        private bool loaded;
        private bool lootLoaded;
        private int lootTableGroupIndexLoaded;
        public string Type {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return type; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { type = value; }
        }
        public virtual string Scenario {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return scenario; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { scenario = value; }
        }
        public string Mission {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mission; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mission = value; }
        }
        public string DifficultyGroup {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return difficultyGroup; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { difficultyGroup = value; }
        }
        public LevelType LevelType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return levelType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { levelType = value; }
        }
        public string LevelPath {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return levelPath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { levelPath = value; }
        }
        public string ObjectiveStringIdOverride {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return objectiveStringIdOverride; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { objectiveStringIdOverride = value; }
        }
        public bool IsDebug {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isDebug; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isDebug = value; }
        }
        public string MissionTipStringID {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return missionTipStringID; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { missionTipStringID = value; }
        }
        public List<string> LoadingHintId {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return loadingHintId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { loadingHintId = value; }
        }
        public bool IsRepeatable {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isRepeatable; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isRepeatable = value; }
        }
        public string BossSkillOverrideTable {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return bossSkillOverrideTable; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { bossSkillOverrideTable = value; }
        }
        public string ExclusiveTutoVersion {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _exclusiveTutoVersion; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _exclusiveTutoVersion = value; }
        }
        /// <summary>
        /// Loaded, LootLoaded and LootTableGroupIndexLoaded are the only members marked
        /// TemplateIgnore(true). Their setters are plain, so nothing in this class changes them on
        /// its own.
        /// </summary>
        [TemplateIgnore(true)]
        public bool Loaded {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return loaded; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { loaded = value; }
        }
        [TemplateIgnore(true)]
        public bool LootLoaded {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return lootLoaded; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { lootLoaded = value; }
        }
        /// <summary>
        /// Defaults to 0, the same as a first index, so the value alone cannot show that nothing is
        /// loaded; read it together with LootLoaded.
        /// </summary>
        [TemplateIgnore(true)]
        public int LootTableGroupIndexLoaded {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return lootTableGroupIndexLoaded; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { lootTableGroupIndexLoaded = value; }
        }
        /// <summary>
        /// Whether a go-to point must lie inside the level's permitted area (Checked) or not
        /// (Unchecked, the default): set from the level's data.
        /// </summary>
        public GameplayComponent.DemarcationLayerType GoToPointDemarcationLayer { get; set; }
        /// <summary>
        /// Empty body; members start at their defaults, with Difficulties null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LevelData()
        {
        }

        /// <summary>
        /// A guild-war level: its kind, its mission (the node's name), level path and scenario (the
        /// chapter's setting). The chapter/node indexes the caller passes are already in the
        /// mission's name; the two level lists are the chapter's, which nothing reads yet.
        /// </summary>
        public LevelData(int chapter, GuildWarLevelType warType, int guild, int node, string mission, string levelPath, int order, string scenario, bool isTutorial, int map, int mapNode, long unlockCount, long unlockTime, List<List<LevelData>> firstLevels, List<List<LevelData>> secondLevels)
        {
            // ToString on an enum gives the member name, so GuildWarLevelType.WAR puts the string
            // WAR in Type.
            this.type = warType.ToString();
            // These assign the backing fields directly rather than through the properties. Every
            // member not set here, including Difficulties and LevelType, keeps its default.
            this.mission = mission;
            this.levelPath = levelPath;
            this.scenario = scenario;
        }
    }

    /// <summary>
    /// The kinds of guild-war level.
    /// </summary>
    public enum GuildWarLevelType
    {
        /// <summary>
        /// Sole member, with value 0, so default(GuildWarLevelType) is also WAR.
        /// </summary>
        WAR,
    }

    /// <summary>
    /// Adds nothing to LevelData; the subtype only marks a level as a mission by its type.
    /// </summary>
    public class MissionData : LevelData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MissionData()
        {
        }
    }

    /// <summary>
    /// Level data with display fields for a dungeon: a name, an image path, a string id for the
    /// shown name and an int priority.
    /// </summary>
    public class DungeonData : LevelData
    {
        private string dungeonName;
        private string imgPath;
        private string displayNameStringID;
        /// <summary>
        /// Defaults to 0; this class neither sorts nor compares by it.
        /// </summary>
        private int priority;
        public string DungeonName {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return dungeonName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { dungeonName = value; }
        }
        public string ImgPath {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return imgPath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { imgPath = value; }
        }
        public string DisplayNameStringID {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return displayNameStringID; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { displayNameStringID = value; }
        }
        public int Priority {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return priority; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { priority = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DungeonData()
        {
        }
    }

    /// <summary>
    /// No members of its own; the type alone marks a co-op dungeon.
    /// </summary>
    public class CoopDungeonData : LevelData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CoopDungeonData()
        {
        }
    }

    /// <summary>
    /// Level data for a rival, with its own int Level. LevelData declares no Level, so code holding
    /// only a LevelData reference must cast to RivalData or ArenaData to read one, and those two
    /// Level properties are unrelated.
    /// </summary>
    public class RivalData : LevelData
    {
        private string rivalName;
        private int level;
        /// <summary>
        /// An int player level with no range check; 0 by default.
        /// </summary>
        private int unlockAtPlayerLevel;
        private List<CurrencyReward> rewards;
        public string RivalName {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return rivalName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { rivalName = value; }
        }
        public int Level {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return level; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { level = value; }
        }
        public int UnlockAtPlayerLevel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return unlockAtPlayerLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { unlockAtPlayerLevel = value; }
        }
        public List<CurrencyReward> Rewards {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RivalData()
        {
        }
    }

    /// <summary>
    /// Adds only an int Level, unrelated to RivalData's even though both have the same name and
    /// type.
    /// </summary>
    public class ArenaData : LevelData
    {
        private int level;
        public int Level {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return level; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { level = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArenaData()
        {
        }
    }
}
