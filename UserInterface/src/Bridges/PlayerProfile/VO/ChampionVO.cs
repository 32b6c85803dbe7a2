/*
 * Holds one champion's display state for the interface. Each settable property stores its value in
 * a private field by passing a key string and that field by reference to the inherited Set. The
 * getters without a backing field compute their results on each read, from the star, level,
 * max-star and weak fields or from the root manager's profile, the game database, localization and
 * the meta component. The HeroDef constructor copies a profile hero's fields in a fixed order and
 * derives its name key, leader skill and gear ids. Root must be set before any getter that
 * dereferences the root manager.
 */
using System;
using System.Collections.Generic;


using Game;


using UserInterface.Managers;
using UserInterface.Controls;

using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile.VO;

using StarType   = UserInterface.Controls.StarComponent.StarType;
using MainStats  = Game.Stats.MainStats;

namespace UserInterface.Bridges.PlayerProfile.VO
{
    /// <summary>
    /// The key strings given to Set do not always match the property names. For example, UniqueID
    /// uses "ID", Level uses "trueLevel" and NameStrId writes _trueNameStrId. Code that reads these
    /// values by key must use the key string, not the property name.
    /// </summary>
    public class ChampionVO : VariableObject
    {
        /// <summary>
        /// This field is only written through Root, and no constructor sets it. HeroIdUnawakened
        /// and MaxLevel dereference it without a null check, so they throw until Root is set.
        /// championData uses a null-conditional access instead and returns null.
        /// </summary>
        private RootManager                     _root;
        private Dictionary<int, SkillVO>        _skills;
        private List<SkillVO>                   _validSkills;
        /// <summary>
        /// The field is nullable, but BattleRating takes a plain int, so a value written through
        /// the property is never null. The field stays null only while the property has never been
        /// set.
        /// </summary>
        private int?                            _battleRating;
        private Game.Stats.MainStats            _baseStats;
        private Game.Stats.MainStats            _preCombatStats;
        private Game.Stats.MainStats            _MOBAStartBaseStats;
        private Game.Stats.MainStats            _MOBAStartBonusStats;
        private Game.Stats.MainStats            _MOBAFinalBaseStats;
        private Game.Stats.MainStats            _MOBAFinalBonusStats;
        /// <summary>
        /// Together with _isLending this drives IsAvailable, which requires a value above 0. It is
        /// also the key that championData matches against the profile's heroes and the value
        /// CompareById orders by.
        /// </summary>
        private int                             _uniqueID;
        private string                          _heroID;
        private int                             _avatarID;
        private int                             _fusionLevel;
        /// <summary>
        /// Several derived values read this field: DisplayStar, the star check in DisplayMaxLevel
        /// and DisplayLevel, and the star row passed to the meta table by LevelMax and
        /// XpWhenLevelReached.
        /// </summary>
        private int                             _star;
        private int                             _level;
        private int                             _experience;
        private DateTime                        _obtained;
        private bool                            _lockedFlag;
        private DateTime                        _coopNextPossibleUse;
        private int                             _coopUseCount;
        private List<int>                       _gearUniqueIDs;
        private bool                            _arenaDefense;
        private bool                            _guildwarDefense;

        private string                          _family;
        private string                          _group;
        private Game.CharacterComponent.CharClass _type;
        private Game.Element                    _element;
        private Universe                        _universe;
        private bool                            _awakened;
        private bool                            _canBeAwakened;
        private bool                            _canBePoweredUp;
        private bool                            _canBeWonInGacha;
        private string                          _portrait;
        private string                          _templatePath;
        private int                             _minStar;
        private string                          _locId;
        /// <summary>
        /// When true, DisplayMaxStar is 10 whatever _maxStar holds.
        /// </summary>
        private bool _weak;
        private bool                            _canBeUsedInCombat;
        private Game.Stats.Type?                _leaderTraitStat;
        private float                           _leaderTraitPercentageBoost;
        private bool                            _isMOBACompatible;
        private List<HeroStrength>              _strengths;
        private List<GearSetData.Type>          _recommendedGear;
        private string                          _equippedOutfit;
        private OutfitDef                       _outfit;
        private string                          _crmOutfitId;
        private Saga                            _saga;
        private bool                            _isMaxEvolution;
        private bool                            _isRep;
        /// <summary>
        /// While true, IsAvailable is false even when the unique id is positive.
        /// </summary>
        private bool                            _isLending;
        private bool                            _isFriendLending;
        private bool                            _isChampion;
        private bool                            _isInUse;
        private bool                            _hasLeaderSkill;
        private bool                            _lockedForTutorial;
        private int                             _xpForLevel;
        private int                             _xpForPreviousLevel;
        /// <summary>
        /// DisplayMaxStar compares this with 10, so values up to 10 give a display cap of 10 and
        /// larger values give 20.
        /// </summary>
        private int                             _maxStar;

        /// <summary>
        /// This is written only through NameStrId and read by ChampionName as the localization key.
        /// </summary>
        private string                          _trueNameStrId;
        private string                          _leaderSkillDescStrId;
        private string                          _skillUpgradeDescription;
        private string                          _TypeStrId;
        private string _universeBackgroundPath;
        private float                           _universeBackgroundOffset;
        private bool                            _dead;
        private bool                            _isFreeChampionForMoba;
        private List<SkillVO>                   _skillOverride;

        public RootManager                      Root                        { set { Set("root", ref _root,  value); } }

        public Dictionary<int, SkillVO>         Skills                      { set { Set("skills", ref _skills,  value); } }
        public List<SkillVO>                    ValidSkills                 { get { return _validSkills; } set { Set("validSkills", ref _validSkills,  value); } }
        public int                              BattleRating                { set { Set("battleRating", ref _battleRating,  value); } }
        public MainStats                        BaseStats                   { get { return _baseStats; } set { Set("baseStats", ref _baseStats,  value); } }
        public MainStats                        PreCombatStats              { get { return _preCombatStats; } set { Set("preCombatStats", ref _preCombatStats,  value); } }
        public MainStats                        MOBAStartBaseStats          { set { Set("MOBAStartBaseStats", ref _MOBAStartBaseStats,  value); } }
        public MainStats                        MOBAStartBonusStats         { set { Set("MOBAStartBonusStats", ref _MOBAStartBonusStats,  value); } }
        public MainStats                        MOBAFinalBaseStats          { set { Set("MOBAFinalBaseStats", ref _MOBAFinalBaseStats,  value); } }
        public MainStats                        MOBAFinalBonusStats         { set { Set("MOBAFinalBonusStats", ref _MOBAFinalBonusStats,  value); } }
        public int                              UniqueID                    { get { return _uniqueID; } set { Set("ID", ref _uniqueID,  value); } }
        /// <summary>
        /// The hero id is the key for Data, GetSmallPortraitPath and HeroIdUnawakened, so those
        /// three change together when it is set.
        /// </summary>
        public string                           HeroID                      { get { return _heroID; } set { Set("heroID", ref _heroID,  value); } } 
        /// <summary>
        /// The champion's kind in a team: 0 where the slot holds none. fusionLevel is how often it was fused.
        /// </summary>
        public int                              AvatarID                    { get { return _avatarID; } set { Set("avatarID", ref _avatarID,  value); } }
        public int                              fusionLevel                 { get { return _fusionLevel; } set { Set("fusionLevel", ref _fusionLevel,  value); } }
        /// <summary>
        /// Searches the profile's heroes for the first one with the same HeroID and returns the
        /// HeroID of that hero's unawakened definition. It falls back to this champion's own HeroID
        /// when no hero matches or the match has no unawakened definition. Root must be set first.
        /// </summary>
        public string                           HeroIdUnawakened            { get { return _root.Profile.Heroes.Find(hero => hero.HeroID == _heroID)?.UnawakenedHeroDef?.HeroID ?? _heroID;} }
        /// <summary>
        /// The champion's data in the profile: def is the profile's hero of this UniqueID; null when
        /// the profile holds none.
        /// </summary>
        public ChampionData                     championData                { get { HeroDef def = _root?.Profile.Heroes.Find(hero => hero.UniqueID == _uniqueID); return def == null ? null : new ChampionData { def = def };} }
        /// <summary>
        /// championData builds a new wrapper on each read, so two reads give two different objects
        /// around the same HeroDef.
        /// </summary>
        public class ChampionData { public HeroDef def; }
        /// <summary>
        /// The hero's row of the champions table (its name, element...): null for a hero the table doesn't hold.
        /// </summary>
        public HeroData                         Data                        { get { return GameDatabase.Instance?.GetHeroDefinition(_heroID); } }
        /// <summary>
        /// The champion's name in the current language, by its name's text key.
        /// </summary>
        public string                           ChampionName                { get { return LocalizationManager.GetString(_trueNameStrId); } }
        /// <summary>
        /// The portrait (icon) path of the champion's hero in the champions table; null when none.
        /// </summary>
        public string                           GetSmallPortraitPath()      { return UserInterface.Utilities.HeroDataHelper.GetPortraitPath(_heroID); }
        /// <summary>
        /// Setting this changes DisplayStar, DisplayMaxLevel, DisplayLevel, LevelMax and
        /// XpWhenLevelReached, because all of them read _star when called.
        /// </summary>
        public int                              Star                        { get { return _star; } set { Set("star", ref _star,  value); } }
        public int                              Level                       { get { return _level; } set { Set("trueLevel", ref _level,  value); } }
        public int                              XP                          { get { return _experience; } set { Set("experience", ref _experience,  value); } }
        public DateTime                         Obtained                    { set { Set("obtained", ref _obtained,  value); } }
        public bool                             IsLocked                    { set { Set("lockedFlag", ref _lockedFlag,  value); } }
        public DateTime                         CoopNextPossibleUse         { set { Set("coopNextPossibleUse", ref _coopNextPossibleUse,  value); } }
        public int                              CoopUseCount                { set { Set("coopUsecount", ref _coopUseCount,  value); } }
        public List<int>                        GearUniqueIDs               { set { Set("gearUniqueIDs", ref _gearUniqueIDs,  value); } }
        public bool                             IsArenaDefenseMember        { set { Set("arenaDefense", ref _arenaDefense,  value); } }
        public bool                             IsGuildwarDefenseMember     { set { Set("guildwarDefense", ref _guildwarDefense,  value); } }

        public string                           Family                      { get { return _family; } set { Set("family", ref _family,  value); } }
        public string                           Group                       { set { Set("group", ref _group,  value); } }
        public Game.CharacterComponent.CharClass Type                       { get { return _type; } set { Set("Type", ref _type,  value); } }
        public Game.Element                     Element                     { get { return _element; } set { Set("element", ref _element,  value); } }
        public Universe                         Universe                    { set { Set("universe", ref _universe,  value); } }
        public bool                             Awakened                    { set { Set("awakened", ref _awakened,  value); } }
        public bool                             CanBeAwakened               { set { Set("canBeAwakened", ref _canBeAwakened,  value); } }
        public bool                             CanBePoweredUp              { set { Set("canBePoweredUp", ref _canBePoweredUp,  value); } }
        public bool                             CanBeWonInGacha             { set { Set("canBeWonInGacha", ref _canBeWonInGacha,  value); } }
        public string                           Portrait                    { get { return _portrait; } set { Set("portrait", ref _portrait,  value); } }
        public string                           TemplatePath                { set { Set("templatePath", ref _templatePath,  value); } }
        public int                              MinStar                     { set { Set("minStar", ref _minStar,  value); } }
        public string                           LocId                       { set { Set("locid", ref _locId,  value); } }
        public bool                             IsWeak                      { set { Set("isWeak", ref _weak,  value); } }
        public bool                             CanBeUsedInCombat           { set { Set("canBeUsedInCombat", ref _canBeUsedInCombat,  value); } }
        public Game.Stats.Type?                 LeaderTraitStat             { set { Set("leaderTraitStat", ref _leaderTraitStat,  value); } }
        public float                            LeaderTraitPercentageBoost  { set { Set("leaderTraitPercentageBoost", ref _leaderTraitPercentageBoost,  value); } }
        public bool                             IsMOBACompatible            { set { Set("isMOBACompatible", ref _isMOBACompatible,  value); } }
        public List<HeroStrength>               Strengths                   { set { Set("strengths", ref _strengths,  value); } }
        public List<GearSetData.Type>           RecommendedGear             { set { Set("recommendedGear", ref _recommendedGear,  value); } }
        public string                           EquippedOutfit              { set { Set("equippedOutfit", ref _equippedOutfit,  value); } }
        public OutfitDef                        Outfit                      { set { Set("outfit", ref _outfit,  value); } }
        /// <summary>
        /// The outfit the champion's outfit tab shows.
        /// </summary>
        public string                           CrmOutfitId                 { get { return _crmOutfitId; } set { Set("crmOutfitId", ref _crmOutfitId,  value); } }
        public Saga                             Saga                        { set { Set("saga", ref _saga,  value); } }
        public bool                             IsMaxEvolution              { set { Set("isMaxEvolution", ref _isMaxEvolution,  value); } }
        public bool                             IsRep                       { set { Set("isRep", ref _isRep,  value); } }
        public bool                             IsLending                   { set { Set("isLending", ref _isLending,  value); } }
        public bool                             IsFriendLending             { get { return _isFriendLending; } set { Set("isFriendLending", ref _isFriendLending,  value); } }
        public bool                             IsChampion                  { set { Set("isChampion", ref _isChampion,  value); } }
        public bool                             IsInUse                     { set { Set("isInUse", ref _isInUse,  value); } }
        public bool                             HasLeaderSkill              { get { return _hasLeaderSkill; } set { Set("hasLeaderSkill", ref _hasLeaderSkill,  value); } }
        /// <summary>
        /// Whether the tutorial holds the champion back from teams it doesn't build itself.
        /// </summary>
        public bool                             LockedForTutorial           { get { return _lockedForTutorial; } set { Set("lockedForTutorial", ref _lockedForTutorial,  value); } }

        /// <summary>
        /// In a champion selection: the champion is picked (the player's or a bot's), and can't be picked
        /// (a bot's).
        /// </summary>
        public bool                             IsSelected                  { get; set; }
        public bool                             IsDisabled                  { get; set; }
        /// <summary>
        /// The result is the profile's current player level multiplied by the global factor. For
        /// example, a level-5 profile with a factor of 4 gives 20. The hero's own star plays no
        /// part here, unlike in LevelMax.
        /// </summary>
        public int                              MaxLevel                    { get { return _root.Profile.GetCurrentLevel() * GlobalData.Instance.HERO_MAX_LEVEL_FACTOR;} }
        /// <summary>
        /// Adds 10 to MaxLevel once the star reaches DisplayMaxStar. For example, with a star of
        /// 10, a max star of 10 and a MaxLevel of 20, the result is 30. With a star of 9 it stays
        /// 20.
        /// </summary>
        public int                              DisplayMaxLevel             { get { return MaxLevel + ((_star >= DisplayMaxStar) ? 10 : 0);} }
        /// <summary>
        /// Adds 10 only when the star reaches DisplayMaxStar and the level equals DisplayMaxLevel.
        /// Because DisplayMaxLevel already includes its own +10 in that case, the trace for star 10
        /// and MaxLevel 20 gives 30 only for a level of exactly 30. Any other level is shown
        /// unchanged.
        /// </summary>
        public int                              DisplayLevel                { get { return _level + (((_star >= DisplayMaxStar) && (_level == DisplayMaxLevel)) ? 10 : 0);} }
        /// <summary>
        /// Keeps only the last digit of the star. For example, star 13 shows 3, star 7 shows 7, and
        /// stars 10 and 20 show 0.
        /// </summary>
        public int                              DisplayStar                 { get { return _star % 10;} }
        /// <summary>
        /// Returns 10 when the max star is at most 10 or the champion is weak, and 20 otherwise.
        /// For example, a max star of 15 on a champion that is not weak gives 20.
        /// </summary>
        public int                              DisplayMaxStar              { get { return ((_maxStar <= 10) || _weak) ? 10 : 20;} }
        /// <summary>
        /// Throws while Skills has never been set, because _skills is then null.
        /// </summary>
        public int                              StatsCount                  { get { return _skills.Count;} } 
        public int                              XPForLevel                  { get { return _xpForLevel; } set { Set("xpForLevel", ref _xpForLevel,  value); } }
        public int                              XPForPreviousLevel          { set { Set("xpForPreviousLevel", ref _xpForPreviousLevel,  value); } }
        public int                              MaxStar                     { set { Set("maxStar", ref _maxStar,  value); } }
        /// <summary>
        /// The operands are cast to float before dividing, so this is not integer division. Level 1
        /// gives 0, and a level equal to DisplayMaxLevel gives 1. For example, level 11 of 21 gives
        /// 0.5. When DisplayMaxLevel is 1, the float division by zero gives infinity or NaN instead
        /// of throwing.
        /// </summary>
        public float                            LevelPercent                { get { return (float)(_level - 1) / (DisplayMaxLevel - 1);} }
        /// <summary>
        /// Always returns the plain Star kind, whatever the champion's star count.
        /// </summary>
        public StarType                         StarType                    { get { return StarType.Star;} }

        /// <summary>
        /// Writes the field that ChampionName resolves. The HeroDef constructor fills it from the
        /// champions table's name.
        /// </summary>
        public string                           NameStrId                   { set { Set("nameStrId", ref _trueNameStrId,  value); } }
        public string                           LeaderSkillDescStrId        { get { return _leaderSkillDescStrId; } set { Set("leaderSkillDescStrId", ref _leaderSkillDescStrId,  value); } }
        public string                           SkillUpgradeDescription     { get { return _skillUpgradeDescription; } set { Set("skillUpgradeDescription", ref _skillUpgradeDescription,  value); } }
        public string                           TypeStrId                   { set { Set("TypeStrId", ref _TypeStrId,  value); } }
        public string                           UniverseBackgroundPath      { set { Set("universeBackgroundPath", ref _universeBackgroundPath,  value); } }
        public float                            UniverseOffset              { set { Set("universeOffset", ref _universeBackgroundOffset,  value); } }
        /// <summary>
        /// Requires both a positive unique id and the champion not being lent. A VO built with the
        /// default constructor and no UniqueID set therefore reads as unavailable.
        /// </summary>
        public bool                             IsAvailable                 { get { return (_uniqueID > 0) && !_isLending;} }
        public bool                             Isdead                      { set { Set("dead", ref _dead,  value); } }
        public bool                             IsFreeMobaChampion          { set { Set("isFreeMobaChampion", ref _isFreeChampionForMoba,  value); } }

        public List<SkillVO>                    SkillOverride               { get { return _skillOverride; } set { Set("skillOverride", ref _skillOverride,  value); } }

        /// <summary>
        /// The hero's last level at its star, as the meta's experience table gives it.
        /// </summary>
        public int                              LevelMax                    { get { return Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<MetaComponent>(true)?.GetHeroMaxLevel(_star) ?? 0; } }

        /// <summary>
        /// The experience a hero of its star has gathered on reaching that level: what each level
        /// before it needs, by the meta's experience table. The additional stats of a power-up
        /// previewed (PowerUpStat rows) bring no experience of their own.
        /// </summary>
        public int XpWhenLevelReached(int level, object[] additionalStats = null)
        {
            // The meta component is fetched again on each call. When it is null, the loop below
            // never runs and the result is 0.
            MetaComponent meta = Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<MetaComponent>(true);
            int xp = 0;
            // Sums the experience needed to leave each level from 0 up to level minus 1, in the
            // row of the current star. For example, level 3 adds the table's values for levels 0,
            // 1 and 2. A level of 0 or below returns 0.
            for (int i = 0; meta != null && i < level; i++)
                xp += meta.GetHeroXpToNextLevel(_star, i);
            return xp;
        }

        /// <summary>
        /// Orders champions by their unique id.
        /// </summary>
        public static int CompareById(ChampionVO a, ChampionVO b)
        {
            // Sorts in ascending order of UniqueID and fits List.Sort as a Comparison. Either
            // argument being null throws.
            return a.UniqueID.CompareTo(b.UniqueID);
        }

        /// <summary>
        /// The ids of the skill tree's nodes the champion took (0 for a node not taken); null
        /// while it has none.
        /// </summary>
        public int[]                            SkillTreeNodeIDs            { get; set; }

        /// <summary>
        /// The champion's stat values by kind, as the last power-up request worked them out.
        /// </summary>
        public Dictionary<Game.Stats.Type, float> Stats                    { get; } = new Dictionary<Game.Stats.Type, float>();

        /// <summary>
        /// PlayerVO.Create uses this constructor with an object initializer that sets only HeroID
        /// and UniqueID. Every other field keeps its default, and Root stays unset.
        /// </summary>
        public ChampionVO()
        {
        }

        /// <summary>
        /// The view object of a hero the profile owns: its unique id, hero id, level, star, experience, its
        /// name (its champions-table row's), its leader skill (its data's leader trait, its text
        /// LEADER_SKILL and the hero id, as the arena's defence reads it) and the gear it wears.
        /// </summary>
        public ChampionVO(HeroDef hero)
        {
            UniqueID = hero.UniqueID;
            // HeroID must be set before NameStrId and HasLeaderSkill below, because Data looks up
            // the champions table by _heroID.
            HeroID = hero.HeroID;
            Level = hero.Level;
            Star = hero.Star;
            XP = hero.XP;
            // A hero missing from the champions table leaves the name key null, so ChampionName
            // receives a null key.
            NameStrId = Data?.Name;
            // True only when the table row exists and has a leader trait stat. A missing row gives
            // false.
            HasLeaderSkill = Data?.LeaderTraitStat != null;
            // The description key is the LEADER_SKILL prefix with the hero id appended. It is
            // built whether or not the hero has a leader skill.
            LeaderSkillDescStrId = ConstantsLoc.LEADER_SKILL + hero.HeroID;
            // A hero with no gear gets an empty list, not null. Otherwise the gear is copied into
            // a new list and mapped to its unique ids, keeping the gear's order.
            GearUniqueIDs = hero.Gear == null ? new List<int>() : new List<GearInstance>(hero.Gear).ConvertAll(gear => gear.UniqueID);
        }
    }
}
