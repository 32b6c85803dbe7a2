/*
 * Holds the data types behind a player profile: event arguments for character options, gear
 * interactions and currency changes, timed boosts kept between sessions, ad-replacement counters,
 * and stat tables. PlayerStatBoostModifier and PlayerBoostDailyReward extend PlayerBoost and are
 * driven through LoginCheck and Update, which both take the profile. The stat modifier reacts by
 * calling profile.PlayerStats.Calc, while the daily reward grants its reward at most once per
 * calendar day. PlayerStats keeps one int per Type in an array sized by Type.Count, and
 * PlayerStatsCombo.Calc sums its Base, Saved, optional Research and Boost tables into Total.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Game.Tracking;

    #region event handling
    public class CharacterOptionsEventArgs : System.EventArgs
    {
        /// <summary>
        /// Setters are public and getters private, so outside code can fill these values but only
        /// this class can read them back.
        /// </summary>
        public int HeroUID { set; private get; }
        public bool Locked { set; private get; }
        public bool Shared { set; private get; }
        public bool SocialAvatar { set; private get; }
        public string FedID { set; private get; }

        public CharacterOptionsEventArgs()
        {
        }

        /// <summary>
        /// When fedid is omitted it is an empty string rather than null.
        /// </summary>
        public CharacterOptionsEventArgs(int heroUID, bool locked, bool shared, bool social, string fedid = "")
        {
            HeroUID = heroUID;
            Locked = locked;
            Shared = shared;
            SocialAvatar = social;
            FedID = fedid;
        }
    }
    #endregion

    public class InteractionGearEventArgs : System.EventArgs
    {
        /// <summary>
        /// Backing field for the write-only GetGearInstance property.
        /// </summary>
        GearInstance m_gearInstance;
        public int NewHeroUID { set; private get; }
        public int XPEarned { set; private get; }
        public SpendAction TrAction { set; private get; }
        public IncomeSource TrInteraction { set; private get; }
        public int Cost { set; private get; }
        public string FedID { set; private get; }
        public int GetPrice { set; private get; }
        public string GetCurrency { set; private get; }
        public LevelData LvlData { set; private get; }

        public GearInstance GetGearInstance 
        {
            set 
            {   
                m_gearInstance = value;
            }
        }         

        /// <summary>
        /// Note that currency comes before price in the parameters, and that NewHeroUID and LvlData
        /// are not set here, so they keep their defaults unless assigned afterwards.
        /// </summary>
        public InteractionGearEventArgs(GearInstance gi, int xpEarned, SpendAction tr, IncomeSource action, int cost, string currency, int price, string fedid)
        {
            GetGearInstance = gi;
            XPEarned = xpEarned; 
            TrAction = tr;
            TrInteraction = action;
            Cost = cost;
            FedID = fedid;
            GetPrice = price;
            GetCurrency = currency;
        }

        public InteractionGearEventArgs() 
        {
        }
    }
  
    /// <summary>
    /// relates to a time boost that needs to be remembered between sessions
    /// </summary>
    public class PlayerBoost
    {
        public DateTime Expiration {set; get;}

        public PlayerBoost()
        {
            // default(DateTime) is DateTime.MinValue, which is already in the past, so a boost
            // built this way counts as expired.
            Expiration = default(DateTime);
        }  

        public PlayerBoost(PlayerBoostItem item)
        {
            // Expiry is measured on local time from the moment of creation; a two-hour item
            // created at 10:00 expires at 12:00, and every check compares against DateTime.Now on
            // the same clock.
            Expiration = DateTime.Now + item.Duration;
        }

        /// <summary>
        /// The base LoginCheck and Update do nothing, so a plain PlayerBoost is only an expiry
        /// holder.
        /// </summary>
        public virtual void LoginCheck(PlayerProfileComponent profile)
        {
        }

        public virtual void Update(PlayerProfileComponent profile)
        {
        }
    }

    /// <summary>
    /// relates to any multiplier that can be enabled by a timed boost
    /// </summary>
    public class PlayerStatBoostModifier : PlayerBoost
    {
        public PlayerStats.Type Type { set; get; }
        public int Percent { set; get; }
        /// <summary>
        /// Type keeps its default, which is PlayerStats.Type.None.
        /// </summary>
        public PlayerStatBoostModifier() : base()
        {
            Percent = 0;
        }  

        public PlayerStatBoostModifier(PlayerBoostItem item) : base(item)
        {
            // A Param1 of zero would cast to Type.None, which is why it is asserted non-zero.
            Ixtarex.Log.Assert(item.Param1 != 0, "error: PlayerStatModifier (" + this + ") needs a valid PlayerStats.Type");
            Type = (PlayerStats.Type)item.Param1;
            // Param2 is read as the percentage of the boost.
            Percent = item.Param2;
        }

        /// <summary>
        /// Chains through a PlayerBoostItem so this path takes the same assert and field mapping as
        /// the item constructor.
        /// </summary>
        public PlayerStatBoostModifier(PlayerStats.Type playerStatType, TimeSpan duration, int percent) : this(new PlayerBoostItem(playerStatType, duration, percent))
        {
        }

        /// <summary>
        /// Only triggers a full recalculation of the profile's stats; it does not add this boost to
        /// any list by itself.
        /// </summary>
        public void Activate(PlayerProfileComponent profile, bool value = true)
        {
            profile.PlayerStats.Calc();
        }
        
        public override void LoginCheck(PlayerProfileComponent profile)
        {
            // Runs on every login whether or not this boost has expired.
            profile.PlayerStats.Calc();      // recalc as we could be expired
        }

        public override void Update( PlayerProfileComponent profile )
        {
            // Nothing records that expiry was already handled, so every Update after expiry
            // recalculates again.
            if (DateTime.Now > Expiration)
            {
                profile.PlayerStats.Calc();           // recalc as we could be expired
            }
        }
    }

    /// <summary>
    /// relates to and active timed reward
    /// </summary>
    public class PlayerBoostDailyReward : PlayerBoost
    {
        /// <summary>
        /// Setters are public and getters private, so these fields are filled from outside but read
        /// only by CheckNewDay.
        /// </summary>
        public LevelRewardData Reward { set; private get; }
        public DateTime LastCheck { set; private get; }
        public int CurrentDelivery { set; private get; }
        public int TotalDelivery { set; private get; }
        public string Message { set; private get; }
        public InboxMessage.LocInfo MessageLocInfo { set; private get; }

        public PlayerBoostDailyReward() : base()
        {
        }  

        /// <summary>
        /// The lifetime is durationDays multiples of TimeSpan.TicksPerDay. TotalDelivery caps
        /// the delivery count at durationDays, independent of that expiry.
        /// </summary>
        public PlayerBoostDailyReward(LevelRewardData reward, int durationDays, InboxMessage.LocInfo msg = null) : 
            base(new PlayerBoostItem(new TimeSpan(durationDays*TimeSpan.TicksPerDay))) 
        {
            Reward = reward;
            // LastCheck starts at today's date, so the first delivery can only happen on the next
            // calendar day, never on the day of creation.
            LastCheck = DateTime.Now.Date;
            CurrentDelivery = 0;
            // A duration of 3 days gives both a three-day expiry and a cap of three deliveries.
            TotalDelivery = durationDays;
            MessageLocInfo = msg;
        }  

        private void CheckNewDay(PlayerProfileComponent profile)
        {
            // Three things must all hold: a new calendar day, not yet expired, and deliveries
            // remaining. Example: made Monday 15:00 with 3 days, it expires Thursday 15:00; logins
            // on Tuesday, Wednesday and Thursday morning deliver 1, 2 and 3. Missed days are not
            // caught up, since one call delivers at most once and LastCheck jumps to today.
            if (DateTime.Now.Date > LastCheck && System.DateTime.Now < Expiration && CurrentDelivery < TotalDelivery)
            {
                // LastCheck is updated before the reward is given, so a second call on the same
                // day finds no new day and delivers nothing.
                LastCheck = DateTime.Now.Date;
                CurrentDelivery++;
                Reward.Give(profile);

                // The localised message wins over the plain Message; when both are null the reward
                // is still given but no inbox message is added.
                if (MessageLocInfo != null)
                {
                    profile.AddInboxMessage(MessageLocInfo.MessageName, MessageLocInfo.MessageBody, InboxMessage.MessageType.BoostReward, MessageLocInfo.LocParams);
                }
                else if (Message != null)
                {
                    profile.AddInboxMessage("Sys_BoostRewards", Message, InboxMessage.MessageType.BoostReward);
                }
            }

        }

        public override void LoginCheck(PlayerProfileComponent profile)
        {
            CheckNewDay(profile);
        }

        public override void Update( PlayerProfileComponent profile )
        {
            CheckNewDay(profile);
        }
    }

    public class UserDetails
    {
        /// <summary>
        /// Age, Birthdate and CountryCode can be written from outside but read only within this
        /// class.
        /// </summary>
        public int Age{ private get; set; }
        public string Gender { get; set; }
        public DateTime Birthdate { private get; set; }
        public string CountryCode { private get; set; }

        /// <summary>
        /// The player's legal restrictions, set by the server; null for none.
        /// </summary>
        public LegalProfile Legal { get; set; }
    }

    /// <summary>
    /// Pairs a use counter with a time; AdsReplacementUserDetails resets the counter once the time
    /// has passed.
    /// </summary>
    public class AdsReplacementUserInfo
    {
        public int Counter { get; set; }
        public DateTime Timer { get; set; }

        public AdsReplacementUserInfo()             
        {
        }  

        public AdsReplacementUserInfo(int counter, DateTime timer)
        {
            Counter = counter;
            Timer = timer;
        }
    }

    public class AdsReplacementUserDetails
    {
        /// <summary>
        /// Public fields, one counter and timer per feature; the constructor makes each non-null.
        /// </summary>
        public AdsReplacementUserInfo RefreshChallengers;
        public AdsReplacementUserInfo DoubleRewards;
        public AdsReplacementUserInfo CommonCrate;
        public AdsReplacementUserInfo MysticalCrate;
        public AdsReplacementUserInfo BlackMarket;

        public AdsReplacementUserDetails()
        {
            RefreshChallengers = new AdsReplacementUserInfo();                
            DoubleRewards = new AdsReplacementUserInfo();
            CommonCrate = new AdsReplacementUserInfo();
            MysticalCrate = new AdsReplacementUserInfo();
            BlackMarket = new AdsReplacementUserInfo();
        }

        private void CheckNewDay(PlayerProfileComponent profile)
        {
            // A single category with a positive counter past its timer is enough to trigger the
            // reset.
            if ((RefreshChallengers.Counter>0 && System.DateTime.Now > RefreshChallengers.Timer)||(DoubleRewards.Counter>0 && System.DateTime.Now > DoubleRewards.Timer)||(CommonCrate.Counter>0 && System.DateTime.Now > CommonCrate.Timer)||(MysticalCrate.Counter>0 && System.DateTime.Now > MysticalCrate.Timer)||(BlackMarket.Counter>0 && System.DateTime.Now > BlackMarket.Timer))
            {
                // All five counters are zeroed together, but the timers are left unchanged.
                RefreshChallengers.Counter=0;
                DoubleRewards.Counter=0;
                CommonCrate.Counter=0;
                MysticalCrate.Counter=0;   
                BlackMarket.Counter=0;
            } 
        }

        public void LoginCheck(PlayerProfileComponent profile)
        {
            CheckNewDay(profile);
        }
    }

    public class PlayerStats
    {
        /// <summary>
        /// Each value is also an index into the stats array; None takes index 0, and Count must
        /// stay last because it sets the array length.
        /// </summary>
        public enum Type
        {
            None = 0,
            EnergyRegenRate,        // per hour
            EnergyBonus,
            SoftRegenRate,          // per hour
            SoftStorageBonus,
            XPBoost,                // percent
            SoftCurrencyBoost,      // percent
            PvpBoost,
            ElixirBoost,            // percent
            GearRemovingCostReduction, // percent
            AllMobaChampionsAvailable,
            DamageBonusPercent,     // percent
            DropRateBoost,          // percent
            Count
        };

        /// <summary>
        /// Kept private; outside code reaches entries only through the named properties and the
        /// bounds-checked indexers.
        /// </summary>
        private int[] stats { set; get; }
        
        /// <summary>
        /// Four stats have named accessors; their setters are private, so other code writes these
        /// stats through the indexers.
        /// </summary>
        public int EnergyRegenRate { private set { stats[(int)Type.EnergyRegenRate] = value; } get { return stats[(int)Type.EnergyRegenRate]; } }
        public int EnergyBonus { private set { stats[(int)Type.EnergyBonus] = value; } get { return stats[(int)Type.EnergyBonus]; } }
        public int SoftRegenRate { private set { stats[(int)Type.SoftRegenRate] = value; } get { return stats[(int)Type.SoftRegenRate]; } }
        public int SoftStorageBonus { private set { stats[(int)Type.SoftStorageBonus] = value; } get { return stats[(int)Type.SoftStorageBonus]; } }   
        public int Length { get { return stats.Length; } }

        public int this[int idx]
        {
            set 
            {
                // Writes outside the array are ignored without an error.
                if (idx < 0 || idx >= stats.Length)
                    return;

                stats[idx] = value;
            }
            get 
            {
                // Reads outside the array return 0, so this[-1] and this[(int)Type.Count] both
                // give 0.
                if (idx < 0 || idx >= stats.Length)
                    return 0;

                return stats[idx];
            }
        }
        public int this[Type type]
        {
            set 
            {
                // Casts to int and delegates, so the same bounds rule applies to enum access.
                this[(int)type] = value;
            }
            get 
            {
                return this[(int)type];
            }
        }

        public PlayerStats()
        {
            // Thirteen entries, None through DropRateBoost, all starting at zero.
            stats = new int[(int)Type.Count];
        }
    }

    /// <summary>
    /// Combines several stat tables into an effective Total; Base, Saved, Boost and Total must be
    /// set before Calc runs, while Research may be null.
    /// </summary>
    public class PlayerStatsCombo
    {   
        /// <summary>
        /// How many rebirths the player went through.
        /// </summary>
        public int RebirthCount { set; get; }

        /// <summary>
        /// Inherent stats from level ups
        /// </summary>
        public PlayerStats Base { private get; set; }

        /// <summary>
        // Stats that the player has allocated to themselves that persist between sessions
        /// </summary>
        public PlayerStats Saved { private get; set; }

        /// <summary>
        /// Stats that the player has obtained through researching technologies that persist between sessions
        /// </summary>
        public PlayerStats Research { private get; set; }

        /// <summary>
        /// Temporary boosts, not persisted between sessions

        /// </summary>
        public PlayerStats Boost { private get; set; }

        /// <summary> 
        /// Total accumulated effective boosts            
        /// </summary>
        public PlayerStats Total { private get; set; }

        /// <summary>
        /// Outfit tokens the player has claimed so far.
        /// </summary>
        public int NbOfTokensClaimed { get; set; }

        /// <summary>
        /// The timed stat boosts the player holds.
        /// </summary>
        internal List<PlayerStatBoostModifier> boosts = new List<PlayerStatBoostModifier>();

        /// <summary>
        /// The boosts the player holds on the given stat, expired ones included.
        /// </summary>
        public List<PlayerStatBoostModifier> GetBoostByType(PlayerStats.Type type)
        {
            // FindAll returns a new list, which is empty when no boost matches; expired boosts
            // stay in the result.
            return boosts.FindAll(boost => boost.Type == type);
        }

        public void AppendBoost(PlayerStatBoostModifier boost)
        {
            // No duplicate or expiry check is made, so the same boost can be appended twice.
            boosts.Add(boost);
        }

        /// <summary>
        /// These read Total only, so they show the values from the last Calc call.
        /// </summary>
        public int EnergyRegenRate { get { return Total.EnergyRegenRate; } }
        public int EnergyBonus { get { return Total.EnergyBonus; } }
        public int SoftRegenRate { get { return Total.SoftRegenRate; } }
        public int SoftStorageBonus { get { return Total.SoftStorageBonus; } }   

        /// <summary>
        /// Loops over Total.Length; a shorter table contributes 0 past its end because the indexer
        /// returns 0 there. Example: Base 5, Saved 2, Research null, Boost 10 gives Total 17. Calc
        /// sums the Boost table only and does not read the boosts list.
        /// </summary>
        public void Calc()
        {
            // add these up
            for (var i = 0; i < Total.Length; i++)
            {
                // Base, Saved, Research and Boost are summed into Total.
                Total[i] = Base[i] + Saved[i] + (Research != null ? Research[i] : 0) + Boost[i];
            }
        }
    }

    /// <summary>
    /// Describes a mission in progress; the player, loot, potion and arena fields have public
    /// setters but can be read only within this class.
    /// </summary>
    public class MissionState
    {
        public int PlayerLevel { set; private get; }
        public int PlayerXp { set; private get; }
        public LevelType LevelType { set; get; }
        public string Mission { set; get; }
        public string Scenario { set; get; }
        public Difficulty Difficulty { set; get; }
        public List<int> CurrentTeam { set; get; }
        public MissionRedirection Redirection { set; private get; } //Mission reference for Main quests the prev and return quests for scenarios
        public bool Cleared { set; private get; }

        public string SEMId { set; get; }
        public int SEMVersion { set; private get; }

        public RandomLootType RandomLootType { set; private get; }
        public int NumberPotionUsed { set; private get; }
        public int NumberPotionLoot { set; private get; }
        public bool IsRevenge { set; private get; } //For arena, whether if the player is in revenge mode when starting a match
        public int RevengeId { set; private get; }
        public string SelectedArenaOpponent { set; private get; }
        /// <summary>
        /// Like the other write-only fields here, the dictionary can be assigned from outside but
        /// not read back.
        /// </summary>
        public Dictionary<string, string> ActionAchievements { set; private get; }
    }

              
    public class SocialChest
    {
        /// <summary>
        /// The setter is public and the getter private, so the time is recorded from outside but
        /// can be read only inside this class.
        /// </summary>
        public System.DateTime LastCollect { set; private get; }
    }

    /// <summary>
    /// Groups the candidate rewards of a category with how many of them the player may pick.
    /// </summary>
    public class PendingRewardChoice
    {
        public string Category { set; get; }
        public int NumberOfRewardsToChoose { set; get; }
        public List<LevelRewardData> RewardsToChoose { set; get; }
    }

    /// <summary>
    /// Carries the currency name and both amounts, so a handler can compute the change itself.
    /// </summary>
    public class CurrencyChangedEventArgs : System.EventArgs
    {
        public string ChangedCurrency { set; get; }
        public int OldAmount { set; get; }
        public int NewAmount { set; get; }
    }

    /// <summary>
    /// Unlike CurrencyChangedEventArgs it carries the received quantity and its IncomeSource rather
    /// than before and after totals.
    /// </summary>
    public class CurrencyReceivedArgs : System.EventArgs
    {
        public string Id { set; get; }
        public int Quantity { set; get; }
        public IncomeSource Source { set; get; }
    }
}
