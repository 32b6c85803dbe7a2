/*
 * Loads the MOBA tables into typed settings and holds per-match reward state for the player.
 * OnCreate starts a DatabaseLoader on the "MOBA" tables and subscribes MobaDatabaseChanged. That
 * handler rebuilds every setting from the entries and publishes them together at the end, so
 * readers keep seeing the previous values until a load completes. Reward rows become
 * MobaRewardData objects, whose Elo and PvPCurrency setters pick milestone amounts.
 * MobaCurrencyController checks currency amounts against the weekly caps held by the same
 * component. The match-state members (EloScore, MatchList, reward id, ReplayTeamId, LoadingTimer)
 * have no writer here except the Clear and Abort methods, which reset them.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util; 
using Game.Util;

namespace Game
{
    public partial class MOBADataComponent : Component, IFastAccess
    {
        /// <summary>
        /// Passive gold settings from the GoldData section. When several entries carry that
        /// section, the last one read wins.
        /// </summary>
        public struct GoldData
        {
            public int StartingValue { get; internal set; }
            public int GainPerTick { get; internal set; }
            /// <summary>
            /// Ticks per second, not seconds per tick: 0.5 means one tick every two seconds.
            /// </summary>
            public float TickRatePerSecond { get; internal set; } 

            /// <summary>
            /// The gold after that many seconds from <paramref name="start"/>: GainPerTick for each
            /// whole tick at TickRatePerSecond.
            /// </summary>
            public float Evaluate(int seconds, float start)
            {
                // The cast truncates toward zero. With TickRatePerSecond 0.5, GainPerTick 10 and 5
                // seconds, 5 × 0.5 = 2.5 becomes 2 ticks, so the result is start + 20.
                return start + GainPerTick * (int)(seconds * TickRatePerSecond);
            }
        }

        /// <summary>
        /// Holds XPData.ExtraXPPercentage. Like GoldData, only the last entry with that section is
        /// kept.
        /// </summary>
        public struct XPData
        {
            public float ExtraXPPercentage { get; internal set; } 
        }

        /// <summary>
        /// Read from the GlobalConstants section; the last such entry wins.
        /// </summary>
        public struct GlobalConstants
        {
            public float XPAndGoldRadius { get; internal set; } 
        }

        /// <summary>
        /// One RewardData row, keyed by the entry's "__key__". The Elo and PvPCurrency setters
        /// write ChosenXPAmount and ChosenSoftAmount on the object they are called on.
        /// </summary>
        public class MobaRewardData
        {
            public string RewardType { get; internal set; } 

            /// <summary>
            /// The outcome this reward was chosen for (GetReward).
            /// </summary>
            public RewardMatchStatus RewardStatus { get; set; }

            /// <summary>
            /// The match's medals: the reward's currency amount.
            /// </summary>
            public int RewardMedals { get { return CurrencyAmount; } set { CurrencyAmount = value; } }

            /// <summary>
            /// The match's MOBA coins: the soft amount chosen for the player's milestone.
            /// </summary>
            public int RewardMobaCoins { get { return ChosenSoftAmount; } set { ChosenSoftAmount = value; } }

            /// <summary>
            /// The match's experience: the XP amount chosen for the player's milestone.
            /// </summary>
            public int RewardExperience { get { return ChosenXPAmount; } set { ChosenXPAmount = value; } }

            /// <summary>
            /// A copy, so that choosing amounts for one match leaves the table's row as loaded.
            /// </summary>
            public MobaRewardData Copy()
            {
                // MemberwiseClone copies fields shallowly. The chosen and currency amounts are
                // copied, but the copy shares the same PlayerLevelRewards list as the loaded row;
                // the setters only read that list. The static CurrencyType and CurrencyType2
                // belong to no instance and are not copied.
                return (MobaRewardData)MemberwiseClone();
            }

            /// <summary>
            /// Write-only. Assigning a score selects milestone amounts when RewardType is "Elo" and
            /// does nothing otherwise.
            /// </summary>
            public int Elo
            {
                set
                {
                    if (RewardType != "Elo")
                        return;
                    
                    // Every milestone whose PlayerLevel is at or below the value overwrites the
                    // chosen amounts, so the last such milestone in list order wins. With
                    // milestones 0, 1000, 1500 in that order and a value of 1200, the 1000
                    // milestone is chosen. If no milestone is reached, the chosen amounts keep
                    // their previous values (0 on a fresh row).
                    for (int i = 0; i < PlayerLevelRewards.Count; i++)
                    {
                        if (!(value >= PlayerLevelRewards[i].PlayerLevel)) 
                            continue;
                        ChosenXPAmount = PlayerLevelRewards[i].XPAmount;
                        ChosenSoftAmount = PlayerLevelRewards[i].SoftAmount;
                    }
                }
            }

            
            /// <summary>
            /// Same selection as Elo, but only for a row whose RewardType equals that row's own
            /// CurrencyType column.
            /// </summary>
            public int PvPCurrency
            {
                set
                {
                    // Compared against the CurrencyType read from this reward's own RewardData row.
                    if (RewardType != RowCurrencyType)
                        return;

                    // Same last-match-wins walk as in Elo, over the same milestone list.
                    for (int i = 0; i < PlayerLevelRewards.Count; i++)
                    {
                        if (!(value >= PlayerLevelRewards[i].PlayerLevel))
                            continue;
                        ChosenXPAmount = PlayerLevelRewards[i].XPAmount;
                        ChosenSoftAmount = PlayerLevelRewards[i].SoftAmount;
                    }
                }
            }

            
            /// <summary>
            /// Write-only from outside; it is read back through RewardMedals.
            /// </summary>
            public int CurrencyAmount { set; private get; }
            /// <summary>
            /// Static, so every RewardData row assigns it while loading. The value left afterwards
            /// is the last row's CurrencyType; RowCurrencyType keeps each row's own value.
            /// </summary>
            public static string CurrencyType { set; private get; }

            public int CurrencyAmount2 { set; private get; }
            /// <summary>
            /// Also static and overwritten by each row, ending with the last row's CurrencyType2.
            /// </summary>
            public static string CurrencyType2 { set; private get; }

            
            private int mRewardLevel;
            private int mRewardLevel2;
            /// <summary>
            /// Set by the Elo or PvPCurrency setter and read through RewardExperience and
            /// RewardMobaCoins.
            /// </summary>
            public int ChosenXPAmount;
            public int ChosenSoftAmount;
            internal string RowCurrencyType;

            /// <summary>
            /// One entry per comma-separated milestone, in the same order as the column.
            /// </summary>
            public List<PlayerLevelReward> PlayerLevelRewards { set; private get; }
        }

        /// <summary>
        /// One milestone: the XP and soft amounts given once the score reaches PlayerLevel.
        /// </summary>
        public struct PlayerLevelReward
        {
            public int PlayerLevel { set; get; }

            public int XPAmount { set; get; }
            public int SoftAmount { set; get; }
        }

        /// <summary>
        /// A cap row keyed by its "__key__". CheckCurrencyLimit matches a currency name against
        /// RewardType and limits the amount to RewardAmount.
        /// </summary>
        public struct MobaRewardWeeklyCap
        {
            public string RewardType { get; internal set; } 
            public int RewardAmount { get; internal set; } 
        }
 
        /// <summary>
        /// Per-unit kill rewards keyed by HeroID. A second row with the same HeroID makes
        /// Dictionary.Add throw during the load.
        /// </summary>
        public struct XPAndGoldGain
        {
            public string HeroID { get; internal set; } 
            public int PassiveXP { get; internal set; } 
            public int GlobalXP { get; internal set; } 

            public int PassiveGold { get; internal set; } 
            public int PassiveGoldIncrement { get; internal set; } 
            public float PassiveGoldInterval { get; internal set; } 

            public int LastHitGold { get; internal set; } 
            public int LastHitGoldIncrement { get; internal set; } 
            public float LastHitGoldInterval { get; internal set; }
            public int GlobalGold { get; internal set; } 
        }

        /// <summary>
        /// Champion-kill settings; the last ChampionXPAndGoldGains entry wins. XPMinPercentageValue
        /// is compared with a multiplier expressed as a fraction (2.0 means 200%), not as a
        /// percentage.
        /// </summary>
        public struct ChampionXPAndGoldGain
        {
            public float XPGainPercentageOfNextLevel { get; internal set; } 
            public float XPPercentageBonusPerLevelDelta { get; internal set; } 
            public float XPRubberBandingBonus { get; internal set; } 
            public float XPMinPercentageValue { get; internal set; } 

            public int KillerGoldGain { get; internal set; } 

            public int AssistantsGoldGain { get; internal set; } 

            public int FirstBloodKillerGoldGain { get; internal set; } 
            public int FirstBloodAssistantsGoldGain { get; internal set; } 
        }

        /// <summary>
        /// Rows are kept in read order. The kill-reward code indexes Levels by a level number, so
        /// each row's list position has to match its level.
        /// </summary>
        public struct LevelUpData
        {
            public int Level { get; internal set; } 
            public int XPForNextLevel { get; internal set; } 
        }

        public struct MobaQuickChat
        {
            public string StringId { get; set; }
        }
        
        /// <summary>
        /// The player's MOBA score before the match, null while none is known (offline).
        /// </summary>
        public int? EloScore { get; set; }

        /// <summary>
        /// Whether the match was played online (matchmaking answered); offline, MatchList stays empty.
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// The matchmaking results of the match, the player's first.
        /// </summary>
        public List<MatchmakingResult> MatchList { get; set; } = new List<MatchmakingResult>();

        /// <summary>
        /// The match end's reward data: its id, the replay of the team, and whether the player gets none
        /// (unfinished match) or was inactive.
        /// </summary>
        public int RewardDataUniqueID { get; set; }
        /// <summary>
        /// Cleared back to "" by ClearReplayTeamId, not by ClearRewardsAndEloModification.
        /// </summary>
        public string ReplayTeamId { get; set; } = "";
        public bool NoRewards { get; set; }
        /// <summary>
        /// A public field, reset to false together with the other reward flags in
        /// ClearRewardsAndEloModification.
        /// </summary>
        public bool wasInactive;

        /// <summary>
        /// Cancelled when the match's loading ends early (the match is over).
        /// </summary>
        public System.Threading.CancellationTokenSource LoadingTimer { get; set; }

        /// <summary>
        /// Caps the MOBA currencies a match gives at the table's weekly caps.
        /// </summary>
        public MobaCurrencyController currencyController;

        /// <summary>
        /// Reads the owner's MobaRewardsWeeklyCap on each call, so it sees whichever caps the
        /// latest table load published.
        /// </summary>
        public class MobaCurrencyController
        {
            private readonly MOBADataComponent owner;

            public MobaCurrencyController(MOBADataComponent owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// The (currency, amount) pairs over their cap, brought down to it; null when none is over.
            /// </summary>
            public List<Tuple<string, int>> CheckCurrencyLimit(List<Tuple<string, int>> currencies)
            {
                // Stays null until some currency exceeds a cap, so callers get null rather than an
                // empty list when nothing needs limiting.
                List<Tuple<string, int>> limited = null;
                // The caps are null until the first load completes; until then no limit is
                // reported.
                if (owner.MobaRewardsWeeklyCap == null)
                    return null;
                foreach (Tuple<string, int> currency in currencies)
                {
                    // Every cap row matching the type is checked, so two cap rows for the same
                    // type can each add a pair. An amount equal to the cap is not over it. For
                    // example, (type, 150) against a cap of 100 yields (type, 100), while (type,
                    // 100) yields nothing.
                    foreach (MobaRewardWeeklyCap cap in owner.MobaRewardsWeeklyCap.Values)
                    {
                        if (cap.RewardType == currency.Item1 && currency.Item2 > cap.RewardAmount)
                        {
                            if (limited == null)
                                limited = new List<Tuple<string, int>>();
                            limited.Add(Tuple.Create(currency.Item1, cap.RewardAmount));
                        }
                    }
                }
                return limited;
            }
        }

        public void AbortLoadingTimer()
        {
            // Cancel acts on the source held now. Clearing the reference afterwards makes a second
            // call do nothing.
            LoadingTimer?.Cancel();
            LoadingTimer = null;
        }

        /// <summary>
        /// Resets the reward id, the two flags and the matchmaking list. EloScore, IsConnected and
        /// ReplayTeamId keep their values.
        /// </summary>
        public void ClearRewardsAndEloModification()
        {
            RewardDataUniqueID = 0;
            NoRewards = false;
            wasInactive = false;
            MatchList.Clear();
        }

        public void ClearReplayTeamId()
        {
            ReplayTeamId = "";
        }

        /// <summary>
        /// These settings are replaced as a whole by MobaDatabaseChanged. Before the first load
        /// they hold struct defaults, null collections and a MaxLevel of 0.
        /// </summary>
        public GoldData Gold { get; private set; }
        public XPData XP { get; private set; }
        public GlobalConstants GlobalValues { get; private set; }

        public Dictionary<string, XPAndGoldGain> XPAndGoldGains { get; private set; }
        public ChampionXPAndGoldGain ChampionsXPAndGoldGain { get; private set; }
        public List<LevelUpData> Levels { set; get; }
        public Dictionary<string, MobaRewardData> MobaRewards { get; private set; }
        public Dictionary<string, MobaRewardWeeklyCap> MobaRewardsWeeklyCap { get; private set; } 
        
        /// <summary>
        /// 60 when the tables have no BaseRespawnDelays entry, otherwise that entry's MaxLevel. The
        /// resource distributor stops rewarding a player at or above it.
        /// </summary>
        public int MaxLevel{ get;private set;}
        
        public BaseRespawnDelay BaseRespawnDelays { get; private set; }
        public List<RespawnDelayInterval> RespawnDelayIntervals { get; private set; }

        public List<MobaQuickChat> MOBAQuickChat { set; get; }

        private DatabaseLoader mobaDatabaseLoader;
        /// <summary>
        /// Static, so all instances share one map; SetFastValue writes into it.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public void EnsureLoaded()
        {
             
        }
        
        protected override void OnCreate()
        {
            // Created before the load starts; it reads the caps only when called, so it works with
            // whatever load has finished.
            currencyController = new MobaCurrencyController(this);
            mobaDatabaseLoader = new DatabaseLoader();
            // Subscribing before Load means a change raised during Load still reaches the handler.
            mobaDatabaseLoader.TablesChanged += MobaDatabaseChanged;
            mobaDatabaseLoader.Load("MOBA", World);
        }

        protected override void OnDestroy()
        {
            mobaDatabaseLoader.Dispose();
        }

        /// <summary>
        /// Builds every setting into locals and assigns the properties only after the loop. If an
        /// entry throws (a repeated key, a malformed number), the previous settings stay in place.
        /// Each entry is tested against every section, so one entry can feed several sections.
        /// </summary>
        private void MobaDatabaseChanged(Ixtarex.Engine.Database database)
        {
            GlobalConstants globalConstants = new GlobalConstants();
            GoldData goldData = new GoldData();
            XPData xpData = new XPData();
            
            Dictionary<string, XPAndGoldGain> xpAndGoldGains = new Dictionary<string, XPAndGoldGain>();
            ChampionXPAndGoldGain championXPAndGoldGains = new ChampionXPAndGoldGain();

            List<LevelUpData> levelUpData = new List<LevelUpData>();
            Dictionary<string, MobaRewardData > mobaRewardData = new Dictionary<string, MobaRewardData >();

            Dictionary<string, MobaRewardWeeklyCap> mobaRewardWeeklyCaps = new Dictionary<string, MobaRewardWeeklyCap>();
            
            // Kept when no BaseRespawnDelays entry is present.
            int maxLevel = 60;
            
            BaseRespawnDelay baseRespawnDelay = new BaseRespawnDelay();
            List<RespawnDelayInterval> respawnDelayIntervals = new List<RespawnDelayInterval>();
            
            foreach (var entry in database.Entries())
            {
                if (entry.GetValue<List<string>>("sections").Contains("GlobalConstants"))
                {
                    globalConstants.XPAndGoldRadius = entry.GetValue<float>("GlobalConstants.XPAndGoldRadius");
                }
                
                if (entry.GetValue<List<string>>("sections").Contains("LevelUpData"))
                {
                    LevelUpData data = new LevelUpData();

                    data.Level = entry.GetValue<int>("LevelUpData.Level");
                    data.XPForNextLevel = entry.GetValue<int>("LevelUpData.XPForNextLevel"); 
                    levelUpData.Add(data);
                }
        
                if (entry.GetValue<List<string>>("sections").Contains("GoldData"))
                {
                    goldData.StartingValue = entry.GetValue<int>("GoldData.StartingValue");
                    goldData.GainPerTick = entry.GetValue<int>("GoldData.GainPerTick");
                    goldData.TickRatePerSecond = entry.GetValue<float>("GoldData.TickRatePerSecond");
                }
                
                if (entry.GetValue<List<string>>("sections").Contains("XPData"))
                {
                    xpData.ExtraXPPercentage = entry.GetValue<float>("XPData.ExtraXPPercentage");
                }
                
                if (entry.GetValue<List<string>>("sections").Contains("XPAndGoldGains"))
                {
                    XPAndGoldGain xpAndGoldGain = new XPAndGoldGain();
                    
                    xpAndGoldGain.HeroID = entry.GetValue<string>("XPAndGoldGains.HeroID");
                    xpAndGoldGain.PassiveXP = entry.GetValue<int>("XPAndGoldGains.PassiveXP");
                    xpAndGoldGain.GlobalXP = entry.GetValue<int>("XPAndGoldGains.GlobalXP");
                    xpAndGoldGain.PassiveGold = entry.GetValue<int>("XPAndGoldGains.PassiveGold");
                    xpAndGoldGain.PassiveGoldIncrement = entry.GetValue<int>("XPAndGoldGains.PassiveGoldIncrement");
                    xpAndGoldGain.PassiveGoldInterval = entry.GetValue<float>("XPAndGoldGains.PassiveGoldInterval");
                    xpAndGoldGain.LastHitGold = entry.GetValue<int>("XPAndGoldGains.LastHitGold");
                    xpAndGoldGain.LastHitGoldIncrement = entry.GetValue<int>("XPAndGoldGains.LastHitGoldIncrement");
                    xpAndGoldGain.LastHitGoldInterval = entry.GetValue<float>("XPAndGoldGains.LastHitGoldInterval");
                    xpAndGoldGain.GlobalGold = entry.GetValue<int>("XPAndGoldGains.GlobalGold");
                    
                    // Dictionary.Add throws on a repeated HeroID, which ends the load before any
                    // property is replaced.
                    xpAndGoldGains.Add(xpAndGoldGain.HeroID, xpAndGoldGain);
                }
                 
                if (entry.GetValue<List<string>>("sections").Contains("ChampionXPAndGoldGains"))
                {
                    championXPAndGoldGains.XPGainPercentageOfNextLevel = entry.GetValue<float>("ChampionXPAndGoldGains.XPGainPercentageOfNextLevel");
                    championXPAndGoldGains.XPPercentageBonusPerLevelDelta = entry.GetValue<float>("ChampionXPAndGoldGains.XPPercentageBonusPerLevelDelta");
                    // The field is filled from the column named XPRubberBandingPercentageBonus.
                    championXPAndGoldGains.XPRubberBandingBonus = entry.GetValue<float>("ChampionXPAndGoldGains.XPRubberBandingPercentageBonus");
                    championXPAndGoldGains.XPMinPercentageValue = entry.GetValue<float>("ChampionXPAndGoldGains.XPMinPercentageValue");
                    championXPAndGoldGains.KillerGoldGain = entry.GetValue<int>("ChampionXPAndGoldGains.KillerGoldGain");
                    championXPAndGoldGains.AssistantsGoldGain = entry.GetValue<int>("ChampionXPAndGoldGains.AssistantsGoldGain");
                    championXPAndGoldGains.FirstBloodKillerGoldGain = entry.GetValue<int>("ChampionXPAndGoldGains.FirstBloodKillerGoldGain");
                    championXPAndGoldGains.FirstBloodAssistantsGoldGain = entry.GetValue<int>("ChampionXPAndGoldGains.FirstBloodAssistantsGoldGain");
                }

                if (entry.GetValue<List<string>>("sections").Contains("RewardData"))
                {
                    MobaRewardData mobaReward = new MobaRewardData();

                    mobaReward.RewardType = entry.GetValue<string>("RewardData.RewardType");
                    // Static: each RewardData row overwrites it, while RowCurrencyType keeps this
                    // row's value for PvPCurrency.
                    MobaRewardData.CurrencyType = entry.GetValue<string>("RewardData.CurrencyType");
                    mobaReward.RowCurrencyType = entry.GetValue<string>("RewardData.CurrencyType");
                    MobaRewardData.CurrencyType2 = entry.GetValue<string>("RewardData.CurrencyType2");
                    List<PlayerLevelReward> playerLevelRewards = new List<PlayerLevelReward>();

                    // The three columns are parallel comma lists. The loop runs over the milestone
                    // count, so the XP and soft lists need at least as many items, and every item
                    // must parse as an int or Int32.Parse throws. For example, "0,1000", "50,80"
                    // and "10,20" give the milestones (0, 50, 10) and (1000, 80, 20).
                    string[] levels = entry.GetValue<string>("RewardData.PlayerLevelMilestone").Split(',');
                    string[] xpAmounts = entry.GetValue<string>("RewardData.XPAmount").Split(',');
                    string[] softAmounts = entry.GetValue<string>("RewardData.SoftCurrencyAmount").Split(',');

                    for (int i = 0; i < levels.Length; i++)
                    {
                        PlayerLevelReward levelReward = new PlayerLevelReward();
                        levelReward.PlayerLevel = Int32.Parse(levels[i]);
                        levelReward.XPAmount = Int32.Parse(xpAmounts[i]);
                        levelReward.SoftAmount = Int32.Parse(softAmounts[i]);
                        playerLevelRewards.Add(levelReward);
                    }

                    mobaReward.PlayerLevelRewards = playerLevelRewards;
                    // Keyed by the entry's "__key__"; a repeated key makes Add throw.
                    mobaRewardData.Add(entry.GetValue<string>("__key__"), mobaReward);
                }
                
                if (entry.GetValue<List<string>>("sections").Contains("RewardWeeklyCap"))
                {
                    MobaRewardWeeklyCap mobaRewardsWeeklyCap = new MobaRewardWeeklyCap();

                    mobaRewardsWeeklyCap.RewardType = entry.GetValue<string>("RewardWeeklyCap.RewardType");
                    mobaRewardsWeeklyCap.RewardAmount = entry.GetValue<int>("RewardWeeklyCap.RewardAmount");

                    mobaRewardWeeklyCaps.Add(entry.GetValue<string>("__key__"), mobaRewardsWeeklyCap);
                }
                
                if (entry.GetValue<List<string>>("sections").Contains("BaseRespawnDelays"))
                {
                    // The max level comes from this section, not from LevelUpData.
                    maxLevel = entry.GetValue<int>("BaseRespawnDelays.MaxLevel");
                    baseRespawnDelay.HeroesLevel = entry.GetValue<List<int>>("BaseRespawnDelays.HeroesLevels");
                    for (int i = 0; i < baseRespawnDelay.HeroesLevel.Count; ++i)
                    {
                        // The column name is built from the level, so level 5 reads
                        // "BaseRespawnDelays.Level5".
                        string heroDelayName = "BaseRespawnDelays." + "Level" + baseRespawnDelay.HeroesLevel[i];
                        baseRespawnDelay.Intervals.Add(baseRespawnDelay.HeroesLevel[i], entry.GetValue<List<int>>(heroDelayName));
                    }
                }
                
                if (entry.GetValue<List<string>>("sections").Contains("RespawnDelayIntervals"))
                {
                    RespawnDelayInterval interval = new RespawnDelayInterval();
                    
                    interval.MinLevel = entry.GetValue<int>("RespawnDelayIntervals.MinLevel");
                    interval.MaxLevel = entry.GetValue<int>("RespawnDelayIntervals.MaxLevel");
                    interval.Delay = entry.GetValue<int>("RespawnDelayIntervals.RespawnDelay");
                    // Intervals are kept in read order.
                    respawnDelayIntervals.Add(interval);
                }
            }

            // Published only after every entry has been read, one property after another.
            GlobalValues = globalConstants;
            Gold = goldData;
            XP = xpData;
            Levels = levelUpData;
            XPAndGoldGains = xpAndGoldGains;
            ChampionsXPAndGoldGain = championXPAndGoldGains;
            MobaRewards = mobaRewardData;
            MobaRewardsWeeklyCap = mobaRewardWeeklyCaps;
            MaxLevel = maxLevel;
            BaseRespawnDelays = baseRespawnDelay;
            RespawnDelayIntervals = respawnDelayIntervals;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // The value is unboxed as int, so a value of any other type throws
            // InvalidCastException. The map is static and shared by all instances.
            __FastAccessMap[new FastTokenKey(token, level)] = (int)value;
        }
    }

    /// <summary>
    /// The outcome a MOBA match reward is given for.
    /// </summary>
    public enum RewardMatchStatus
    {
        Win,
        Lose,
        Abandon
    }

    /// <summary>
    /// One player's matchmaking result: the score the player had before the match.
    /// </summary>
    public class MatchmakingResult
    {
        public int oldEloScore;
    }
}
