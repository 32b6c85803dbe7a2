/*
 * Declares the delegate types and enums that belong to the partial PlayerProfileComponent as
 * nested types. There are no fields and no logic here, only signatures and named values. Many
 * delegates take the profile that raises them as their first argument. The tracking delegates
 * instead start with a string result or a redeemed code. Only BannedTimes sets explicit values. In
 * every other enum, each member's number is its position, so the first member is the default
 * value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Collections;

using Ixtarex.OnlinePlatform;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Game.Util;

namespace Game
{
    //=============================================================================================================================
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler
    {
        //=========================================================================================================================
        // Delegates
        //------------------------------------------------------
        public delegate void BuyItemFromShopDelegate(PlayerProfileComponent profile, string tabName);

        /// <summary>
        /// Takes only the profile, as RecruitPlayerDelegate does, so a handler must read whatever
        /// changed from the profile itself.
        /// </summary>
        public delegate void HeroesStatsRefreshedDelegate(PlayerProfileComponent profile);

        public delegate void AddHeroDelegate(PlayerProfileComponent profile, HeroDef hero);

        public delegate void AcquireNewHeroDelegate(PlayerProfileComponent profile, string heroId);

        public delegate void PowerUpHeroDelegate(PlayerProfileComponent profile, HeroDef hero, int skillUps, int materialHeroesCount);

        public delegate void AwakenHeroDelegate(PlayerProfileComponent profile, HeroDef hero);

        public delegate void EvolveHeroDelegate(PlayerProfileComponent profile, HeroDef hero, int numSkillUps);

        public delegate void SummonChampion(PlayerProfileComponent profile, HeroReward result);

        public delegate void StartMissionDelegate(PlayerProfileComponent profile, MissionState state);

        /// <summary>
        /// Delivers everything about a finished mission in one call: the state, the reward list,
        /// the result status and whether a speed stone was used.
        /// </summary>
        public delegate void EndMissionDelegate(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone);

        public delegate void DefenseSetupDelegate(PlayerProfileComponent profile, List<int> heroesId);

        /// <summary>
        /// Seven delegates here take just the base EventArgs: scenario, milestone, gear set, inbox,
        /// clan update, game mode and rival. Their signature therefore carries no typed payload.
        /// </summary>
        public delegate void NewScenarioReceivedEvent(EventArgs args);

        public delegate void MilestoneCompletedEvent(EventArgs args);

        public delegate void AdSkipChallengerReceivedDelegate(int challengerIndex);

        public delegate void NewGearSetEvent(EventArgs args);

        public delegate void NewInboxMessageEvent(EventArgs args);

        // achievements
        public delegate void GenericAchievementDelegate(PlayerProfileComponent profile, string s, uint count);

        public delegate void RecruitPlayerDelegate(PlayerProfileComponent profile);

        public delegate void EquipGearDelegate(PlayerProfileComponent profile, GearInstance current);
        public delegate void PowerUpGearDelegate(PlayerProfileComponent profile, GearInstance gear);

        public delegate void AdRefreshBlackMarketDelegate();

        public delegate void BuyBlackMarketItemDelegate(PlayerProfileComponent profile, BlackMarketSlot slot);

        public delegate void RecruitAchievementDelegate(PlayerProfileComponent profile, string achievementType, JObject extraData);

        public delegate void ClanUpdateEventDelegate(EventArgs args);

        /// <summary>
        /// OutfitDataComponent's CheckIsDeveloper(LegalProfile) overload has this signature. It
        /// ignores the argument and recomputes its flag from PlayerProfileComponent.Instance.
        /// </summary>
        public delegate void LegalProfileChangedDelegate(LegalProfile myLegalProfile);

        public delegate void UserDetailsChangedChangedDelegate(UserDetails myUserDetails);

        // iris
        public delegate void IrisRedeemTrackingDelegate(string code_redeemed, IrisRedeemRequestResponse result);

        /// <summary>
        /// Has the same shape as the Iris delegate above: the redeemed code, plus a response type
        /// specific to this service.
        /// </summary>
        public delegate void TwitchRedeemTrackingDelegate(string code_redeemed, TwitchRedeemRequestResponse result);

        public delegate void DoubleRewardsTrackingDelegate(string result, LevelData levelData,  int remaining_times);
        public delegate void AdDoubleRewardDelegate();
        public delegate void AdsRewardReceivedDelegate(Dictionary<string, int> items);

        // shop cooldown tracking delegates
        public delegate void ClearCooldownTrackingDelegate(string result, string name);

        // blackmarket cooldown tracking delegates
        public delegate void RenewBlackmarketTrackingDelegate(string result);

        public delegate void NewGameModeReceivedEvent(EventArgs args);

        public delegate void NewRivalReceivedEvent(EventArgs args);

        public delegate void EndMobaDelegate(PlayerProfileComponent profile, bool win);

        // free daily reward shop trackings
        public delegate void ShopFreeDailyTrackingDelegate(string result, Game.Tracking.ItemName name, int remaining_times_common, int remaining_times_mystical);

        //---------------------------------------------------------------------------------------------------------------------
        private enum BannedTimes
        {
            /// <summary>
            /// Each counted value equals its number of bans, so casting to int gives the count. For
            /// example, (int)BannedTimes.Third is 3, and None is 0, which is also the enum's
            /// default.
            /// </summary>
            None = 0, First = 1, Second = 2, Third = 3, Fourth = 4, Fifth = 5, Sixth = 6,
            /// <summary>
            /// Lifetime is 7, one past Sixth, so any ordered comparison ranks it above every
            /// counted ban.
            /// </summary>
            Lifetime = 7,
        }
        //---------------------------------------------------------------------------------------------------------------------
        public enum PointActions { GainingCurrency, GainingEnergy, GainingShard, SpendingCurrency, SpendingEnergy, SpendingShard, ChampionLevelUp, ChampionAwakening, ChampionPromoting, Summonning, SpecificSummonning, PlayingMobaBattle, PlayinArenaBattle, PlayingUltimateBlitzBattle, PlayingBossBattle, PlayingSoloCampaignMission, UpgradeGear, SellGear, WinGuildWarRound, WinGuildWar }
        /// <summary>
        /// Without explicit values, Available is 0, InMaintenance 1 and Unavailable 2. The progress
        /// states follow from 3 (NOT_INITIALIZED) up to 9 (ONLY_REWARDS), so default(EventStatus)
        /// is Available.
        /// </summary>
        public enum EventStatus { Available, InMaintenance, Unavailable,
            /// <summary>
            /// The event's (the arena's, a guild war's) progress as the game-mode screens read it: not
            /// known yet, not in season, searching for players or a guild's match, in a match's selection or
            /// its game, only its rewards left.
            /// </summary>
            NOT_INITIALIZED, NOT_STARTED, WAITING_FOR_PLAYERS, SEARCHING_FOR_GUILD_MATCH, IN_MATCH_SELECTION, IN_MATCH_GAMEPLAY, ONLY_REWARDS }
        /// <summary>
        /// Join and Leave tell what happened to the player's clan membership (JoinClanEvent).
        /// </summary>
        public enum EventType { Arena, Moba, Guildwar, Join, Leave }
        //---------------------------------------------------------------------------------------------------------------------
        // GUILDWAR
        public enum GuildwarMatchupStatus
        {
            /// <summary>
            /// NoMatchup is 0, so a field of this type that is never assigned reads as NoMatchup.
            /// </summary>
            NoMatchup,
            Matchup,
            MatchupWithoutYou
        }
        //---------------------------------------------------------------------------------------------------------------------
        public enum GuildwarStatus
        {
            /// <summary>
            /// Values run from Disable (0) to UnregistredWar (4), and Disable is the default of an
            /// unset field.
            /// </summary>
            Disable,
            Register,
            WaitWar,
            War,
            UnregistredWar
        }
        //---------------------------------------------------------------------------------------------------------------------
        public enum GuildwarBattleResult
        {
            /// <summary>
            /// Win is 0 and therefore the default value. A result not yet played has to be set to
            /// NotPlayedYet (3) explicitly, or it reads as a win.
            /// </summary>
            Win,
            Tie,
            Lose,
            NotPlayedYet
        }
        //---------------------------------------------------------------------------------------------------------------------
        public enum GWBattleLogSortValue
        {
            /// <summary>
            /// Date is the only member and has the value 0, so any value of this type that is never
            /// assigned already sorts by date.
            /// </summary>
            Date
        }
        //---------------------------------------------------------------------------------------------------------------------
        private delegate Task<bool> GuildwarAction(GuildwarInfo info);
        //---------------------------------------------------------------------------------------------------------------------
        public delegate void GuildwarDefenseSetDelegate(PlayerProfileComponent profile, List<int> heroesId, List<int> heroesId2);
    }
}
