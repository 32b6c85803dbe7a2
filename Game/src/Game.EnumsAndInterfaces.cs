using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// All is a real member with value 8. Loops over Enum.GetValues return it together with the
    /// actual achievement kinds.
    /// </summary>
    public enum AchievementType
    {
        Achievement,
        Challenge,
        Daily,
        Weekly,
        RecruitmentMission,
        Sub,
        Goal,
        EventBingo,
        All,
        Mission,
        Boss,
        Roadmap,
    }

    public enum ActivityJournalType
    {
        None,
        ChampionEvent,
        StarterPack,
        ExoticSummon,
        DoubleGold,
        DoubleXP,
        DoubleGoldAndDoubleXP,
        MOBAAlwaysActive, //always ON
        MOBAOpen,
        MOBAClosed,
        DailyElementalDungeon,
        MOBAInMaintenance,
    }

    [Flags]
    internal enum AffectedSkill
    {
        /// <summary>
        /// Each member is its own bit. All is 0x3F (63), covering the auto attack and the five
        /// skills. It leaves out RandomSkillInCooldown (64) and CurrentSkill (128).
        /// </summary>
        AutoAttackSkill = 1 << 0,
        FirstSkill = 1 << 1,
        SecondSkill = 1 << 2,
        ThirdSkill = 1 << 3,
        FourthSkill = 1 << 4,
        FifthSkill = 1 << 5,
        RandomSkillInCooldown = 1 << 6,
        CurrentSkill = 1 << 7,
        All = AutoAttackSkill | FirstSkill | SecondSkill | ThirdSkill | FourthSkill | FifthSkill,
    };

    public enum AwakeningBonusType
    {
        None,
        Stat,
        LeaderTrait,
        Skill,
    }

    public enum AwakeningStatus
    {
        Success,
        NotEnoughCurrency,
        AlreadyAwakened,
        CannotAwaken,
    }

    public enum BlackMarketOperationResult
    {
        Success,
        NotEnoughCurrency,
        AlreadyBought,
        Expired,
        InvalidIndex,
    }

    public enum BlackMarketRefreshResult
    {
        Success,
        NotEnoughCurrency,
        NotExpiredYet,
        RefreshFailed,
    }

    public enum BoneUpdateCondition
    {
        AlwaysUpdate,
        NeverUpdate,
        SkillDependentUpdate,
    }

    [Ixtarex.Sequences.Scriptable]
    public enum BuffType
    {
        /// <summary>
        /// The members are distinct bits, so they can be combined into a mask. For example, Buff |
        /// PassiveBuff is 5.
        /// </summary>
        Buff = 1 << 0,
        Debuff = 1 << 1,
        PassiveBuff = 1 << 2,
        PassiveDebuff = 1 << 3,
        LegendaryBuff = 1 << 4,
        LegendaryDebuff = 1 << 5,
        /// <summary>
        /// The kinds the health bar shows apart: a heal over time, the withered part of the bar,
        /// the invulnerable and invincible states, health that does not regenerate, immunity to
        /// crowd control.
        /// </summary>
        Healing = 1 << 6,
        Withered = 1 << 7,
        Invulnerable = 1 << 8,
        Invincible = 1 << 9,
        NoRegeneration = 1 << 10,
        ImmuneControl = 1 << 11
    }

    /// <summary>
    /// What a buff does besides its stats: Disable for crowd control (the character can't act).
    /// </summary>
    [Flags]
    public enum BuffFlags
    {
        None = 0,
        Disable = 1 << 0
    }

    public enum BuildingType
    {
        Player = 0,
        Hero,
        /// <summary>
        /// Player is pinned to 0 and Count follows the last real member. Count therefore equals the
        /// number of building types, 2.
        /// </summary>
        Count,
        /// <summary>
        /// No type: the type of a building id that no building has.
        /// </summary>
        Dummy,
    }

    public enum BuyBlackMarketSlotResult
    {
        Success,
        NotEnoughCurrency,
        MaxSlot,
    }

    public enum BuyLimitation
    {
        None,
        PerDay,
        PerWeek,
        Per2Weeks,
        PerMonth,
        PerDays
    }

    public enum CalculatedStatLevel
    {
        Base,
        PreCombat,
        Combat,
    }

    public struct ChampionsStatTableData
    {
        public int Star;
        public float MinHealth;
        public float MaxHealth;
        public float MinAttack;
        public float MaxAttack;
        public float MinDefense;
        public float MaxDefense;
        public float AttackSpeed;
        public float MoveSpeed;
        public float Range;
        public float CritRate;
        public float CritDamage;
        public float Accuracy;
        public float Resistance;
    }

    internal static class CharacterDimensions
    {
        public const float Height = 1.85f;
        public const float Radius = 0.25f;
    }

    public partial struct CharacterPoolData : IEquatable<CharacterPoolData>
    {
        public string HeroID;
        public string OutfitID;
        public int OutfitLevel;

        public bool Equals(CharacterPoolData other)
        {
            return HeroID == other.HeroID && OutfitID == other.OutfitID && OutfitLevel == other.OutfitLevel;
        }

        public override bool Equals(object obj)
        {
            return obj is CharacterPoolData other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(HeroID, OutfitID, OutfitLevel);
        }
    }

    public enum CharacterRole
    {
        None,
        Player,     // Once won't get changed
        Ally,       // Once won't get Changed
        Enemy,      // Once won't get changed
        Neutral,    // Can be changed (for mind control effect)
        /// <summary>
        /// The menus' roles: the hero a menu room shows, controlled by the menu, and the same hero
        /// while the menu plays its animations.
        /// </summary>
        Attacker,
        Controllee,
        ControlleeCinematic,
    }

    [Flags]
    [Ixtarex.Sequences.Scriptable]
    public enum CharacterType
    {
        /// <summary>
        /// The members are distinct bits. Champion | TeamMinion is 5, and Building (2) and
        /// MobaBuilding (32) never overlap.
        /// </summary>
        Champion = 1 << 0,
        Building = 1 << 1, //Not ward
        TeamMinion = 1 << 2,
        NeutralCreep = 1 << 3,
        NeutralBoss = 1 << 4,
        MobaBuilding = 1 << 5,
        Friendly = 1 << 6 // the caster's allies, as a target filter override
    }

    public enum ClaimScenarioMissionStatus
    {
        Success,
        IsRepeatable,
        AlreadyClaimed,
        NotUnlocked,
        NotClaimable,
        Other
    }

    public enum ClanHierarchy
    {
        /// <summary>
        /// No rank yet (0, the enum's default).
        /// </summary>
        Default = 0,
        /// <summary>
        /// Ranks start at 1, so Leader = 1, Officer = 2 and Member = 3, and a lower value is a
        /// higher rank.
        /// </summary>
        Leader = 1,
        Officer,
        Member
    }

    public enum CollectSocialChestStatus
    {
        Success,
        InvalidSocialChestID,
        NotReady,
    }

    internal enum CombatActionType
    {
        Damage,
        Heal,
        BuffAdded,
        BuffRemoved,
        DebuffAdded,
        DebuffRemoved
    }

    [Flags]
    internal enum CombatLogCategory
    {
        Skill = 1 << 0,
        Health = 1 << 1,
        Buff = 1 << 2,
        ElementalRelation = 1 << 3,
        Crit = 1 << 4,
        DamageCalculation = 1 << 5,
        /// <summary>
        /// All is 0x3F (63), the union of the six categories.
        /// </summary>
        All = Skill | Health | Buff | ElementalRelation | Crit | DamageCalculation,
    }

    public enum CombatTextEasingBehaviorTypes
    {
        EaseIn,
        EaseOut,
        EaseInOut,
        None,
    }

    public enum CombatTextEasingTypes
    {
        Linear,
        Sine,
        Quadratic,
        Cubic,
        Quartic,
        Quintic,
        Exponential,
        Circular,
        Back,
        Elastic,
        Bounce,
        /// <summary>
        /// None is placed last, so default(CombatTextEasingTypes) is Linear, not None.
        /// </summary>
        None,
        /// <summary>
        /// A quadratic ease-out, the combat texts' ease until the table sets another.
        /// </summary>
        QuadEaseOut,
        /// <summary>
        /// The HUD's shared quadratic ease rather than an ease of the entry's own.
        /// </summary>
        DefaultQuad,
    }

    public enum CombatTextType
    {
        Damage,
        CriticalDamage,
        BuffApplied,
        BuffBlocked,
        DebuffApplied,
        DebuffResisted,
        Heal,
        MOBAGold,
        MOBAXP,
        /// <summary>
        /// None is last with value 9, so default(CombatTextType) is Damage.
        /// </summary>
        None,
        /// <summary>
        /// Health given back by a regeneration buff; its text skips the fade.
        /// </summary>
        BuffBasedRegen,
        ImmuneToControl,
        KO,
        Detach,
    }

    public enum DebugGearAction
    {
        LevelUp,
        MaxLevel,
        Remove,
        LevelUpAll,
        MaxLevelAll
    }

    public enum DebugHeroAction
    {
        LevelUp,
        ResetLevel,
        MaxLevel,
        StarUpAndLevelReset,
        StarUp,
        StarDown,
        MaxStar,
        Awaken,
        Remove,
        RemoveAll,
        UnlockAll,
        MaxSkill,
        MaxAll,
    }

    [Ixtarex.Sequences.Scriptable]
    public enum Difficulty
    {
        /// <summary>
        /// No difficulty chosen (a level that has none, or a selection not made yet).
        /// </summary>
        None = -1,
        Normal,
        Hard,
        Hell,
        Nightmare,
        /// <summary>
        /// Count follows the last level, so it is 4 and equals the number of difficulties.
        /// </summary>
        Count
    }

    public enum Dungeon
    {
        Giant,
        Dragon,
        Necro,
        HallOfMagic,
        HallOfFire,
        HallOfWater,
        HallOfWind,
        HallOfLight,
        HallOfDark,
        HallOfHeroes,
        SecretDungeon
    }

    public enum DungeonScenario
    {
        /// <summary>
        /// Numbering starts at 1, so Boss_MaiKyo is 10 and default(DungeonScenario) is 0, which
        /// matches no named member.
        /// </summary>
        Boss_Dragon = 1,
        Boss_Spider,
        BossBullDemon_Magic,
        BossBullDemon_Dark,
        BossBullDemon_Light,
        BossBullDemon_Water,
        BossBullDemon_Nature,
        BossBullDemon_Fire,
        Boss_Outer,
        Boss_MaiKyo
    }

    public enum Element
    {
        Fire,
        Water,
        Nature,
        Light,
        Dark,
        Neutral,
        /// <summary>
        /// Neutral is 5 and Count is 6. Count includes Neutral in the number of elements.
        /// </summary>
        Count,
        /// <summary>
        /// After Count, so the elements keep their numbers: a critical hit's impact, keyed beside the
        /// elements' (SkillSoundComponent), and no element chosen yet (-1).
        /// </summary>
        CriticalHit,
        NotSet = -1,
    }

    [Ixtarex.Sequences.Scriptable]
    public enum ElementalRelation
    {
        Neutral,
        Advantage,
        Weakness
    }

    public enum ElixirCombinationStatus
    {
        Success,
        InternalError,
        NotEnoughMaterial,
        NotEnoughCurrency
    }

    public enum EvolutionStatus
    {
        Success,
        MaxStarReached,
        NotEnoughCurrency,
        NotEnoughMaterial,
        MaterialLocked,
    }

    public enum FriendRequestStatus
    {
        Success,
        NotFound,
        AlreadyFriend,
        TooManyFriends,
        Error,
        FED_DAILY_LIMIT,
    }

    public enum FusionResultStatus
    {
        Success,
        InternalError,
        Exception,
        NotEnoughCurrency,
        WrongMaterials,
        InvalidHero,
        LockedHero,
        RepHero,
        WrongNumberOfMaterials,
        ArenaDefenseHero,
    }

    public enum GachaGroup
    {
        TutorialVersionAStep1 = 1 << 0,
        TutorialVersionAStep2 = 1 << 1,
        Normal = 1 << 2,
        Rare = 1 << 3,
        Vip = 1 << 4,
        Legendary = 1 << 5,
        TutorialVersionC1 = 1 << 6,
        /// <summary>
        /// The gacha screen's groups: the main summons, the favorites and the event summons.
        /// </summary>
        Main = 1 << 7,
        Favorite = 1 << 8,
        Event = 1 << 9,
        /// <summary>
        /// TutorialVersionD1 is 80, the Vip bit (16) plus the TutorialVersionC1 bit (64). A mask
        /// test for either of those bits also matches D1.
        /// </summary>
        TutorialVersionD1 = (1 << 4) | (1 << 6),

        /// <summary>
        /// AllTutos is 1 | 2 | 64 | 80 = 83 (0x53).
        /// </summary>
        AllTutos = TutorialVersionAStep1 | TutorialVersionAStep2 | TutorialVersionC1 | TutorialVersionD1,
        /// <summary>
        /// C# allows the forward reference to All because the values don't depend on each other in
        /// a cycle. NoTutos is 0xFFFF &amp; ~83 = 0xFFAC.
        /// </summary>
        NoTutos = All & ~AllTutos,
        All = 0xFFFF
    }

    public enum GachaStatus
    {
        Success,
        NotEnoughCurrency,
        ServerError,
        MaxHeroes,
        /// <summary>
        /// None is last with value 4, so default(GachaStatus) is Success.
        /// </summary>
        None,
    }

    public enum GachaTab
    {
        SoulDiscs,
        Shards,
        Fusion,
        Characters,
    }

    public enum GameClanOperationResult
    {
        /// <summary>
        /// Every member carries an explicit number, and codes are compared by number across client
        /// and backend, as the range note below describes. Moving a line changes nothing, but an
        /// existing number must not be reused or altered. NotFound is 15 even though it sits
        /// between 2 and 3.
        /// </summary>
        Success = 0, // the operation is a success

        Failed = 1,//General error code for failure - avoid it if you can.
        FailedBadParams = 2, // made up for now, sent when the version of the game is too old
        NotFound = 15,
        MaximumNumberOfClansAttained = 3, // flag whenever you attempt to create a clan, but you are already a member of an existing clan
        NotConnected = 4,
        NameTooShort = 5, //CreateDefaultClan failed as result of invalid parameter, clan name is too short.
        BlankName = 6, //CreateDefaultClan failed as result of invalid parameter, clan name is empty.
        ProfanityCheckFailed = 7,//CreateDefaultClan failed as result of invalid parameter, clan name contained profane terms.
        InvalidCategory = 8,//CreateDefaultClan failed as result of invalid parameter, clan category specified does not match provided categories for title.
        SessionIsNull = 9, //internal to client
        ServiceOrComponentIsNull = 10, //internal to client
        TooManyReload = 11, //made up for now, not sent from server
        ClanWithSameNameExists = 12, //CreateDefaultClan failed, cluster side error. This can be caused by two clients trying to create a clan with the same name at the same time.
        CannotKickSomeoneOfTheSameRankOrHigher = 13, //sent from server if you don't have sufficient rank to kick someone
        MaximumNumberOfMembersAttained = 14, //join clan failed, since the clan is full
        WaitingRequestApproval = 16,//The player must wait until his join request is accepted by a clan officer.

        /*
         * define error code >= 1000 for backend
         * backend always return server error code
         * define error code >= 10000 for (official) clan module error
         * try not to return official error code from backend
         * Do translation in client side only
         * This way, we can globally return error codes in the posibility range of the official clan module
         */
        NotEnoughCurrency = 1000, //raised in crew module
        YouWereRecentlyKickedFromTheClan = 1001, //raised in clan module
        NotEnoughTrophies = 1002, //raised in clan module
        NotEnoughLevel = 1003, //raised in clan module
        GiftLimitReach = 1004, //Send Gift failed, sending gift is limit to 3 times daily
        GiftAlreadySent = 1005, //Send Gift failed, only one gift can be send daily for each member
        GiftNotSent = 1006, //Claim Gift failed, no gift was sent
        LeaderboardNotExist = 1007, // raised in leaderboard module
        AlreadyClaimCheckIn = 1008, // raised in check in module, DailyClanCheckIn event
        AlreadyCheckedIn = 1009, // raised in check in module, DailyWeeklyCheckIn
        DidNotParticipateCheckIn = 1010, // catch all error
        NotInClan = 1011, // generic error
        DoNotHaveRights = 1012, // generic error
        GiftSentForTheDay = 1013, // raised in Send Gift  
        AliasProfanityCheckFailed = 1014,
        JoinInCooldown = 1015, //player is in cooldown after leaving or getting kicked from clan
        NotEnoughBattleRating = 1016,
        AlreadyInvited = 1017,
        ChildrenRestriction = 1018,
    }

    /// <summary>
    /// Rights are numbered 0 to 10 in sequence rather than as bits. A set of rights cannot be
    /// stored in one value of this enum.
    /// </summary>
    public enum GameClanRight
    {
         /// <summary>
        /// The player can not make any action concerning managing a clan
        /// </summary>
        None = 0,

        /// <summary>
        /// The player can send invites
        /// </summary>
        Invite = 1,

        /// <summary>
        /// The player can accept invites and answer to the requests to join a clan
        /// </summary>
        AcceptInvite = 2,

        /// <summary>
        /// The player can kick another player from the clan
        /// </summary>
        Kick = 3,
        
        /// <summary>
        /// The player can promote another player to a higher role
        /// </summary>
        Promote = 4,

        /// <summary>
        /// The player can demote another player to a lower rank (but never below Veteran)
        /// </summary>
        Demote = 5,

        /// <summary>
        /// The player can edit the clan : rename it or change its joining conditions
        /// </summary>
        EditClan = 6,

        /// <summary>
        /// The player can increase the maximum number of players in the clan
        /// </summary>
        IncreaseLimit = 7,

        /// <summary>
        /// The player can upgrade the clans level
        /// </summary>
        UpgradeClanLevel = 8,

        /// <summary>
        /// The player can register for guild war
        /// </summary>
        GuildwarRegistration = 9,

        /// <summary>
        /// The player can trigger guildwar match make
        /// </summary>
        GuildwarMatchup = 10,
    };

    [Ixtarex.Sequences.Scriptable]
    public enum GameMode
    {
        None,
        Scenario,       // PvE
        Defend,
        Chase,          // Base on Boss
        Escort,
        Prey,
        KillRace,
        Survival,
        Boss,
        Tower,
        MOBA,           // PvP
        COOP,
        MobaScenario,
        Arena,
        ChampionEvent,
        GuildWar,
        ReadySpearThrow,
        LegacySinglePlayer,
        NORMAL,         // the chat's default (ChatItem, ChatUserItem)
        MOBATRAINING,   // MOBA against bots, to learn
        MOBABOTS,       // MOBA against bots
        MOBATEAMREPLAY, // MOBA against a replayed team
        DEBUG_HEROBATTLE,
        DEBUG_VERTICALMOBA,
        DEBUG_HORIZONTALMOBA,
        _1vs1,          // MOBA one against one
    }

    public enum GearPowerUpStatus
    {
        Success,
        NotEnoughCurrency,
        MaxLevel,
        InvalidMaterial,
    }

    public enum GearStatsType
    {
        Attack_Flat,
        Attack_Percent,
        Defense_Flat,
        Defense_Percent,
        Health_Flat,
        Health_Percent,
        AttackDelay_Percent,
        MoveSpeed_Percent,
        CritRate_Flat,
        CritDamage_Flat,
        Accuracy_Flat,
        Resistance_Flat,
        HealthLeech_Flat,
        StunRate_Flat,
        SkillCooldownSpeed_Flat,
        LegendaryResistance_Flat,
        DamageDealtMultiplier_Flat,
        ApplyBlight_Flat,
        RemoveBlight_Flat,
        ApplyWithering_Flat,
        SuperDamageMultiplier_Flat,
        HyperdriveFillRate_Flat,
        BasicSkillDamageMultiplier_Flat,
        AllyDefShield_Flat,
        DelayDamage_Flat,
        /// <summary>
        /// Invalid (25) and Random (26) come after every real stat. Add new stats before them so
        /// that their numbers shift together.
        /// </summary>
        Invalid,
        Random,
    }

    public enum GearSubStatsRerollStatus
    {
        Success,
        PreviousRerollNotSelected,
        InternalError,
        InvalidGearUID,
        GearLevelTooLow,
        NotEnoughCurrency
    }

    public interface GearTrackableItem
    {
        string TrackingId { get; }
    }

    public enum GuildWarMissionStatus
    {
        Success, // The mission was won
        NotEnoughEnergy,
        InvalidMission,
        InvalidTeam,
        Failed, // The mission was lost
        OppNotInClan,
        Disqualified,
        Offline, // The opponent is offline
        Error,
    }

    public enum GuildwarOpponentTier
    {
        Tier1,
        Tier2,
        Tier3,
        Tier4,
        GOLD,
        SILVER
    }

    public class HealthBarRegisterEventArgs : HealthBarInfoChangedEventArgs
    {
        /// <summary>
        /// The fields are readonly, so they can only be set while the instance is being
        /// constructed.
        /// </summary>
        public readonly bool IsNew;
        public readonly float SmallNotches;
        public readonly float LargeNotches;

        public HealthBarRegisterEventArgs(GameObject owner, bool isNew)
            : base(owner, null, false, false, null)
        {
            IsNew = isNew;
        }
    }

    public enum HeroVote
    {
        None,
        Bad,
        Useful,
        Amazing,
        /// <summary>
        /// A vote put on the player's behalf, taken back by an unvote of None.
        /// </summary>
        Forced,
    }

    [Ixtarex.Sequences.Scriptable]
    public enum HorizontalRectangleFillingMode
    {
        FillFromLeft,
        FillFromRight,
    }

    internal interface IBonePositionRequester
    {
        bool VisualOnly { get; }
    }

    public interface ICaptchaGenerator
    {
        CaptchaResult GetCaptchaResult(GameDatabase gameDatabase, int matrixElements);
    }

    public interface ICaptchaRepository
    {
        void Add(ServerCaptchaResult captcha);
        void Remove(string id);
        void CleanUp();
        /// <summary>
        /// An answer is a list of key/value pairs, so the same key can appear more than once. No
        /// dictionary rule removes duplicates.
        /// </summary>
        bool Validate(string id, List<KeyValuePair<string, int>> answer);
        ServerCaptchaResult GetCaptcha(string id);
    }

    public interface ICharacterPathProgression
    {
        event EventHandler<CharacterPathProgressionEventArgs> CharacterPathProgressionUpdateEvent;
    }

    public interface ICharacterSFXComponent
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void StopSFXForEvent(string eventName );
    }

    internal interface ICharacterStateEffect
    {
        bool CanMove { get; }
        bool CanRotate { get; }
        bool CanUsePlayerMoveInput { get; }
        bool CanUseAutoAttack { get; }

        bool CanUseSkill(SkillComponent skill);
    }

    public interface ICharacterVFXComponent
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void DestroyVFXForEvent( string eventName );
    }
    
    /// <summary>
    /// This is Game.ICloneable. Inside namespace Game, the name resolves here rather than to
    /// System.ICloneable, even though System is imported. Clone returns an InventoryInstance, not
    /// an object.
    /// </summary>
    public interface ICloneable
    {
        InventoryInstance Clone();
    }

    /// <summary>
    /// Exposes the components a damage source needs through one reference, without looking each one
    /// up on the GameObject.
    /// </summary>
    public interface IDamageable
    {
        FactionComponent Faction { get; }
        HealthComponent Health { get; }
        TransformComponent Transform { get; }
        Ixtarex.Engine.GameObject GameObject { get; }
        bool IsDead { get; }
    }

    public interface IDefendMonitor
    {
        event EventHandler<DefendMonitorChangedEventArgs> DefendMonitorChangedEvent;
        void OnDefendMonitorChanged();
    }

    internal interface IFactionHealOrReviveCondition
    {
        bool HealPlayerPartyWhenFinished { get; }
        bool RevivePlayerPartyWhenFinished { get; }

        /// <summary>
        /// The player's party is healed or revived when the condition asks for either.
        /// </summary>
        bool CanHealOrRevive(FactionComponent faction)
        {
            return faction != null && faction.IsPlayerFaction && (HealPlayerPartyWhenFinished || RevivePlayerPartyWhenFinished);
        }

        /// <summary>
        /// Heals the faction's live characters to full health, and revives its dead ones where they
        /// stand, as the condition asks.
        /// </summary>
        void HealOrRevive(FactionComponent faction)
        {
            if (HealPlayerPartyWhenFinished)
                foreach (CharacterComponent character in faction.AliveCharactersInTheFaction.ToArray())
                    character.Health.RestoreToFullHealth();
            if (RevivePlayerPartyWhenFinished)
                foreach (CharacterComponent character in faction.CharactersInTheFaction.Where(c => c.IsDead).ToArray())
                    character.ReviveCharacter(character.GameObject.WorldPosition);
        }
    }

    internal interface IFactionVisible
    {
        Ixtarex.Engine.GameObject GameObject { get; }
        FactionComponent Faction { get; }
        BushComponent Bush { get; set; }
        GridComponent.Cell Cell { get; set; }
        /// <summary>
        /// The indices of its grid cell (-1 before the grid places it), where it stands, and the
        /// grid's call when it moves to another cell.
        /// </summary>
        int GridX { get; }
        int GridY { get; }
        Ixtarex.Engine.Vector3 Position { get; }
        void ChangeCell(int x, int y, GridComponent.Cell oldCell, GridComponent.Cell newCell);
        bool IsDead { get; }
        bool IsLocallyVisible();
        /// <summary>
        /// Shown to the local player or not (what IsLocallyVisible reads back); FogOfWarItemComponent
        /// hides it when none of its allied factions has a fog of war.
        /// </summary>
        bool IsVisible { set; }
        /// <summary>
        /// How far the object sees.
        /// </summary>
        float Range { get; }
        /// <summary>
        /// The providers that give it sight for now (temporary visibility grants).
        /// </summary>
        ActiveVisibilityProviders ActiveVisibilityProviders { get; }
    }

    internal interface IFireAndForgetVFX
    {
        /// <summary>
        /// The GameObject that I am on
        /// </summary>
        Ixtarex.Engine.GameObject GameObject { get; }
        /// <summary>
        /// Called when my GameObject is destroyed
        /// </summary>
        event EventHandler DestroyEvent;
    }

    internal interface IGearSetter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SetGear(int slotIndex, GearInstance gear);
    }

    public interface IHas2DIcon
    {
        string Get2DIcon();
    }

    /// <summary>
    /// T is the key type, so an implementer picks what kind of id GetId returns.
    /// </summary>
    public interface IHasId<T>
    {
        T GetId();
    }

    public interface IKillCounter
    {
        FactionComponent Faction { get; }
        event EventHandler<KillCounterChangedEventArgs> KillCounterChangedEvent;
        void OnKillCounterChanged();
    }

    public interface IMinimapIcon
    {
        Ixtarex.Engine.GameObject GameObject { get; }
        string MinimapIconPath { get; }
    }

    internal interface IPreSpawnAnimationData
    {
        PreSpawnAnimation PreSpawnAnimation { get; }
        int SkillIndex { get; }
        bool OrientWithGameObject { get; }

        /// <summary>
        /// The GameObject that owns me
        /// </summary>
        Ixtarex.Engine.GameObject GameObject { get; }
        /// <summary>
        /// How long the pre-spawn animation object has been alive in seconds
        /// </summary>
        float TimeSpentAtNode { get; }

        /// <summary>
        /// Called when the PreSpawnData target reach me
        /// </summary>
        /// <param name="gameObject">The GameObject that I pass to (I.E. innkeeper's dudebro)</param>
        void OnObjectArrived(Ixtarex.Engine.GameObject gameObject);
        /// <summary>
        /// Called when the PreSpawnData that I created is at this node
        /// </summary>
        /// <param name="gameObject">The GameObject that called me</param>
        void NodeLeft(Ixtarex.Engine.GameObject gameObject);
        /// <summary>
        /// Called when PreSpawnData asks if I am ready
        /// </summary>
        /// <param name="gameObject">The GameObject that called me</param>
        /// <returns></returns>
        bool IsDone(Ixtarex.Engine.GameObject gameObject);
    }

    /// <summary>
    /// A character component that will be cleaned when the character is returned to the recycle pool
    /// Any listeners should be cleared
    /// </summary>
    internal interface IRecyclableCharacterComponent
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void FinishInitialize();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void Cleanup();
    }

    public interface IRefillable
    {
        float GetRefillIntervalInSeconds();
        float GetRefillAmountPerInterval();
    }

    public interface IRewardData
    {
        /// <summary>
        /// Optional parameter defaults are compiled into each call site. Changing null or false
        /// here affects a caller only after that caller is rebuilt.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false);
    }

    public interface ISelectable
    {
        bool IsNearlyCircular();
        float GetRadius();

        TransformComponent Transform { get; }
        Ixtarex.Engine.GameObject GameObject { get; }

        bool CanBeSelected { get; }
        /// <summary>
        /// mustSee is passed by the caller, so the same character can be selectable under one call
        /// and not under another.
        /// </summary>
        bool CanBeSelectedBy(CharacterComponent character, bool mustSee);
    }
}
