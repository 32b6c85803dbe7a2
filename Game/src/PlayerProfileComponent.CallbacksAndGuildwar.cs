/*
 * Ends the current mission through the game server and levels up buildings against gold, and
 * declares the data holders the profile uses for the black market, daily login, calendar,
 * AdCapping and guild war requests. EndMission sends the stored pre-mission state as one
 * comma-separated command. Its reply handler awaits SyncScenariosAsync before doing anything else,
 * so Scenarios and Energies match the server before rewards are given, listeners run and the
 * caller's callback fires. LevelUpBuilding checks research requirements, then gold, and only then
 * pays and writes the new level into the shared BuildingLevels dictionary. The guild war response
 * types pair a common response base with their own sub-status enums.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Ixtarex.Aspects;
    using Ixtarex.DeltaDNA;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine.UI.Diagnostics;
    using Ixtarex.Logs;
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Templates;
    using Ixtarex.Util;
    using Newtonsoft.Json.Linq;

    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
    {
        // ProfileGeneric-Obsoletes ////////////////////////////////////////////

        #region EndMission
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndMission(MissionResult.Status status, bool playAnimation = true, Action<MissionResult> callback = null, bool useSpeedStone = false, bool isAutoReplay = false)
        {
            // The mission started last ends with that status on the game server, which answers the
            // rewards it gives (none but for a success): its progress (stars, the next mission unlocked)
            // comes back as the profile's Scenarios and the energy its start spent as its Energies, the
            // rewards go to the player, then the OnEndMission
            // listeners and the callback are told. No reply: the callback gets a server error.
            MissionState state = PreMissionState;
            // Without a stored pre-mission state nothing is sent and the callback is never
            // invoked, so a caller waiting on it gets no answer.
            if (state == null)
                return;
            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();
            // The fields are joined by commas in this fixed order, with difficulty and status cast
            // to int so they go as numbers, not names, and the two flags as bool.ToString writes
            // them. For example, difficulty 2 and status 1 with neither a speed stone nor auto
            // replay end the string in ",2,1,False,False".
            string strParameters = state.LevelType + "," + state.Scenario + "," + state.Mission + "," + (int)state.Difficulty + "," +
                                   (int)status + "," + useSpeedStone + "," + isAutoReplay;
            // The handler is an async lambda that captures the local state. The listeners later
            // receive that captured state, not whatever PreMissionState holds when the reply
            // arrives.
            gamecmd.CallReliableAndTransaction("gameCmdLocalEndMission", strParameters, true, true, true, onSingleMissionCompleted: async response =>
            {
                MissionResult result = response as MissionResult;
                // Any reply that is not a MissionResult, including null, takes this path and gets
                // a fresh error result. No sync, rewards or OnEndMission listeners follow it.
                if (result == null)
                {
                    callback?.Invoke(new MissionResult { StatusCode = MissionResult.Status.Error, ServerError = true, ErrorMessage = "Process error: gameCmdLocalEndMission" });
                    return;
                }
                // The caller's animation choice rides on the result the callback receives. The
                // error result above keeps its default instead.
                result.PlayAnimation = playAnimation;
                // This is awaited before any reward is given, so reward code and listeners see the
                // Scenarios and Energies the server returned for this mission end.
                await SyncScenariosAsync();
                // A null reward list becomes an empty one, so listeners get a non-null list and
                // the loop below simply does nothing.
                List<LevelRewardData> rewards = result.Rewards ?? new List<LevelRewardData>();
                // Each reward applies itself to this profile, in list order.
                foreach (LevelRewardData reward in rewards)
                    reward.Give(this);
                // Listeners run before the caller's callback and get the captured state, the same
                // reward list, the status and the speed stone flag. The isAutoReplay flag is not
                // passed to them.
                OnEndMission?.Invoke(this, state, rewards, status, useSpeedStone);
                callback?.Invoke(result);
            });
        }

        /// <summary>
        /// The Scenarios and Energies the game server keeps in the player's section are synced to the
        /// profile (and to its section, for its next save); its other properties, changed or not, stay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async System.Threading.Tasks.Task SyncScenariosAsync()
        {
            // CancellationToken.None means this read cannot be cancelled from here, and the
            // mission-end handler waits until it completes.
            JObject section = await ReadSectionAsync(System.Threading.CancellationToken.None);
            // Scenarios is looked up by its literal name and Energies by nameof. A missing
            // Scenarios entry is skipped without stopping the Energies sync.
            JProperty synced = section.Property("Scenarios");
            if (synced != null)
                SetStoredProperty(synced);
            synced = section.Property(nameof(Energies));
            // A missing Energies entry ends the sync here, before any change notification is
            // raised.
            if (synced == null)
                return;
            SetStoredProperty(synced);
            // OnPropertyChanged is called here for Energies only, not for Scenarios.
            OnPropertyChanged(nameof(Energies));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopAutoReplay()
        {
        }
        #endregion

        //CHAMPION EVENT - COMMON
        [TemplateIgnore(true)]
        public int? ChampionEventCompletedRounds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [TemplateIgnore(true)]
        public List<List<int>> GuildWarEnemyDeathCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        // SYSTEM: MAIN PROFILE COMPONENT /////////////////////////////////////
        // GAMEPLAY QUICK DEBUGS //////////////////////////////////////////////
        #region Dev

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Gameplay")]
        public static void GamePlayDebugResetNonRepeatableMissions()
        {
        }
        #endregion /// DEV

        #region "New"

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearNewStatus(LevelType levelType, string scenario)
        {
        }
        #endregion /// New

        // Please query us before you modify any of these.

        #region Building

        // Buildings ------------------------------
        private Dictionary<string, int> buildingLevels = new Dictionary<string, int>();
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Never)]
        public Dictionary<string, int> BuildingLevels
        {
            // The getter hands out the live dictionary, so entries changed through it alter the
            // profile with no change notification. LevelUpBuilding raises that notification itself
            // after writing.
            get { return buildingLevels; }
            // Dictionary keys are unique, so each building id maps
            // to a single level.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assignment swaps the whole dictionary and raises no change notification. A null
                // value would make the indexer write in LevelUpBuilding throw a
                // NullReferenceException.
                buildingLevels = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LevelUpBuilding(string buildingId, Action<ResearchLevelUpResponse> callback)
        {
            // The next level's cost is paid in gold; the building's level rises by one.
            ResearchLevelUpResponse response = new ResearchLevelUpResponse();
            ResearchComponent research = GameObject.GetComponent<ResearchComponent>();
            // A profile without a ResearchComponent gets a requirements result carrying the error
            // "No research" instead of a call. That error reaches the callback like any other.
            ResearchLevelUpRequirementsResponse requirements = research == null ? new ResearchLevelUpRequirementsResponse { Error = "No research" } : research.GetLevelUpRequirements(buildingId);
            // The checks run in order and the first error wins: research requirements first, then
            // gold. Nothing is paid and no level changes unless both pass.
            if (!requirements.IsSuccess)
                response.Error = requirements.Error;
            else if (GetCurrencyAmount(Game.Currencies.Soft) < requirements.LevelUpRequirements.Cost)
                response.Error = "Not enough gold";
            else
            {
                // The gold test above uses <, so an exact balance passes. With a cost of 100, a
                // balance of 100 pays down to 0, while 99 fails with "Not enough gold". The cost
                // is charged as a negative amount under the Shop income source.
                AddCurrency(Game.Currencies.Soft, -requirements.LevelUpRequirements.Cost, Game.Tracking.IncomeSource.Shop);
                // The new level is the research component's current level plus one, not a value
                // read from this dictionary. If research reports 3, the entry becomes 4, and the
                // indexer adds or overwrites it.
                BuildingLevels[buildingId] = research.GetBuildingLevel(buildingId) + 1;
                // This is raised only after both the payment and the level write, so listeners see
                // both.
                OnPropertyChanged(nameof(BuildingLevels));
            }
            // Success is derived only from the absence of an error, so each call ends in one
            // callback, skipped when callback is null.
            response.IsSuccess = response.Error == null;
            callback?.Invoke(response);
        }
        #endregion /// Building

        #region Add Weapon Inventory Elements

        /// <summary>
        /// The black market's offers, as the game server keeps them. Until assigned, NumSlots is 0, both
        /// DateTime fields are DateTime.MinValue and the slot list is null.
        /// </summary>
        public class BlackMarketInfos
        {
            /// <summary>
            /// NumSlots is stored apart from Slots, so nothing in this class keeps it equal to
            /// Slots.Count.
            /// </summary>
            private int m_num_slots;
            private DateTime m_slot_expiration;
            private DateTime m_next_slot_refresh;
            private List<BlackMarketSlot> m_slots;

            public int NumSlots
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return m_num_slots;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    m_num_slots = value;
                }
            }
            public DateTime SlotExpiration
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return m_slot_expiration;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    m_slot_expiration = value;
                }
            }
            public DateTime NextSlotRefreshAttempt
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return m_next_slot_refresh;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    m_next_slot_refresh = value;
                }
            }
            /// <summary>
            /// The getter returns the held list object itself, so changes made through it change
            /// the stored offers.
            /// </summary>
            public List<BlackMarketSlot> Slots
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return m_slots;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    m_slots = value;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BlackMarketInfos()
            {
            }
        }

        /// <summary>
        /// Extends TransactionArgs with a ForceRefresh property for the open-black-market request.
        /// </summary>
        public class OpenBlackMarketArgs : TransactionArgs
        {
            private bool m_force_refresh;

            public bool ForceRefresh
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public OpenBlackMarketArgs()
            {
            }
        }
        #endregion /// Refresh Button

        #region profil
        // Profile ------------------------------

        public event UserDetailsChangedChangedDelegate OnUserDetailsChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        /// <summary>
        /// Sets the UserDetails property and fire change event
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMyUserDetails(UserDetails userDetails, bool force)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUserDetails(UserDetails details, Action<SetUserDetailsResponse> callback = null)
        {
        }
        #endregion /// Profil

        #region Notification Callback
        /// <summary>
        /// The screen that hears a guild war matchup ended before its time (the last one set).
        /// </summary>
        public static Action<PrematuredEndMatchupResponse> PrematuredEndMatchupCallback;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndMatchupNotificationCallback(PrematuredEndMatchupResponse x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InboxNotificationCallback1(InboxMessage msg)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InboxNotificationCallback2(InboxMessage x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InboxNotificationCallback3(InboxMessage x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ArenaNotificationCallback1(MatcherComponent.MatcherArenaItem item)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ArenaNotificationCallback2(MatcherComponent.MatcherArenaItem item)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ArenaNotificationCallback3(MatcherComponent.MatcherArenaItem item)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroNotificationCallback1(HeroDef x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroNotificationCallback2(HeroDef x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroNotificationCallback3(HeroDef x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroNotificationCallback4(HeroDef x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BoostNotificationCallback1(PlayerBoost x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BoostNotificationCallback2(PlayerBoost x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroNotificationCallback5(HeroDef mh)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroNotificationCallback6(HeroDef x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GearNotificationCallback(GearInstance x)
        {
        }
        #endregion /// Callbacks

        #region ClientEvent Callback
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StringClientEventCallback1(string x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StringClientEventCallback2(string x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StringClientEventCallback3(string x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClientEventCallback1(object obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GearClientEventCallback1(GearInstance gear)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroClientEventCallback1(HeroHolder hero)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GearClientEventCallback2(GearInstance gear)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroClientEventCallback2(HeroHolder hero)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GearClientEventCallback3(GearInstance gear)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClientEventCallback2(object x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClientEventCallback3(object x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClientEventCallback4(object x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BoostClientEventCallback(PlayerBoost x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClientEventCallback5(object x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GameProfileSectionClientEventCallback(GameProfileSection section)
        {
        }
        #endregion /// ClientEvent Callback

        #region GameProfileSection Callback
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroCollectionSectionCallback(KeyValuePair<string, HeroCollectionInfo> pair)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SectionCallback1(object x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SectionCallback2(object x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SectionCallback3(object x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GachaSectionCallback(GachaData gd)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroSectionCallback(HeroHolder hero)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GearSectionCallback(GearInstance gear)
        {
        }

        /// <summary>
        /// As an explicit interface implementation, this is reachable only through an IFastAccess
        /// reference, not as a public member of the profile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion /// GameProfileSection Callback
        #region Official Callback

        /// <summary>
        /// Event payload pairing a notification name from GameNotificationComponent with a list of
        /// string parameters.
        /// </summary>
        public class ClanMemberEventArgs : EventArgs
        {
            private GameNotificationComponent.Notification.NotificationName m_notify_name;
            private List<string> m_parameters;

            public GameNotificationComponent.Notification.NotificationName NotifyName
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public List<string> Parameters
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ClanMemberEventArgs()
            {
            }
        }
        #endregion /// Official

        #region "Daily Login"

        /// <summary>
        /// A fresh instance has visibility FALSE (the enum's zero value), autoClaim false, both
        /// public dates at DateTime.MinValue, and a null id and reward list until they are filled.
        /// </summary>
        public class DailyLoginInfos
        {
            private int m_current_reward_idx;
            private DateTime m_last_reward_time;

            /// <summary>
            /// The calendar's id, when it starts, the player's last login to it and whether its
            /// rewards are claimed automatically.
            /// </summary>
            public string id;
            public DateTime startDate;
            public DateTime lastLogin;
            public bool autoClaim;

            /// <summary>
            /// The rewards of the calendar's current day and their claim states.
            /// </summary>
            public List<DailyLoginRewardComponent.DailyDayReward> currentDayRewardList;

            /// <summary>
            /// Whether the calendar is shown to the player (a reset hides it).
            /// </summary>
            public VisibilityType visibility;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public DailyLoginInfos()
            {
            }

            public int CurrentRewardIdx
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { }
            }

            public DateTime LastDailyLoginReward
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { }
            }
        };
        #endregion /// 7DailyLogin

        #region Calendar

        /// <summary>
        /// Adds a resultList of strings to the common UserInterfaceRequestResponse.
        /// </summary>
        public class CalendarResult : UserInterfaceRequestResponse
        {
            private List<string> m_result_list;

            public List<string> resultList
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CalendarResult()
            {
            }
        }
        #endregion

        #region "Advertisement"

        /// <summary>
        /// Two public fields and no logic. A new instance starts with CappingCount 0 and
        /// CappingReset at DateTime.MinValue.
        /// </summary>
        public class AdCapping
        {
            public DateTime CappingReset;
            public int CappingCount;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public AdCapping()
            {
            }
        }
        #endregion

        #region Guildwar
        #region Guildwar Response Helpers

        /// <summary>
        /// One attack in a matchup: the attacker's FedId, Member, name and level, the list of
        /// battle results and isWin. isWin defaults to false and Result to null.
        /// </summary>
        public class MatchupAttackSummary
        {
            public string FedId;
            public ClanMember Member;
            public List<GuildwarBattleResult> Result;
            public string attackerName;
            public int attackerLevel;
            public bool isWin;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MatchupAttackSummary()
            {
            }
        }

        /// <summary>
        /// Collects a matchup's attacks with its end time, the opposing clan name and the
        /// AssaultRemained and AssaultTotal counters. Nothing here keeps AssaultRemained within
        /// AssaultTotal.
        /// </summary>
        public class MatchupSummary
        {
            public bool IsCompleted;
            public DateTime MatchEndTime;
            public string OppClanName;
            public int AssaultRemained;
            public int AssaultTotal;
            public List<MatchupAttackSummary> Attacks;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MatchupSummary()
            {
            }
        }

        /// <summary>
        /// Chat content that can travel with a response: one message string plus a list of data
        /// strings.
        /// </summary>
        public class ResponseChatInfo
        {
            private string m_message;
            private List<string> m_data;

            public string message
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public List<string> data
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ResponseChatInfo()
            {
            }
        }

        /// <summary>
        /// GuildwarRegisterResponse, StartMatchupResponse and PrematuredEndMatchupResponse derive
        /// from this type and so carry ChatInfo. GuildwarDefenseResponse and
        /// GetGuildwarDataResponse derive from UserInterfaceRequestResponse directly and carry
        /// none. ChatInfo is null until set.
        /// </summary>
        public class UserInterfaceWithChatRequestResponse : UserInterfaceRequestResponse
        {
            public ResponseChatInfo ChatInfo;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public UserInterfaceWithChatRequestResponse()
            {
            }
        }

        /// <summary>
        /// Event payload for a played guild war battle: the player's FedId, two teams as int lists,
        /// a win flag per round, both clan ids and the battle duration.
        /// </summary>
        public class GuildwarPlayedEventArgs : EventArgs
        {
            private string m_fedId;
            private List<int> m_team1;
            private List<int> m_team2;
            private bool m_win_round_1;
            private bool m_win_round_2;
            private string m_clan_id;
            private string m_opp_clan_id;
            private double m_battle_duration;

            public string FedId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public List<int> Team1
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public List<int> Team2
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public bool WinRound1
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public bool WinRound2
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public string clanId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public string oppClanId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public double battleDuration
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public GuildwarPlayedEventArgs()
            {
            }

            /// <summary>
            /// This shorter form takes no round results and no duration. Only the eight-argument
            /// form below receives both round wins and the duration, which it takes as the double
            /// named time.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public GuildwarPlayedEventArgs(string fed_id, List<int> team1, List<int> team2, string clan_id, string opp_clan_id)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public GuildwarPlayedEventArgs(string fed_id, List<int> team1, List<int> team2, bool win_round_1, bool win_round_2, string clan_id, string opp_clan_id, double time)
            {
            }
        }
        #endregion /// Guildwar Response Helpers

        #region GuildwarDefenseResponse
        /// <summary>
        /// The common response plus a defense-specific sub-status.
        /// </summary>
        public class GuildwarDefenseResponse : UserInterfaceRequestResponse
        {
            /// <summary>
            /// Values run in declaration order from Success = 0 to DevModeException = 5.
            /// </summary>
            public enum GuildwarDefenseStatus
            {
                Success,
                Failure,
                DuplicateChampion,
                InvalidChampion,
                InvalidChampionCount,
                DevModeException,
            }

            /// <summary>
            /// Until assigned, this holds 0, which is Success.
            /// </summary>
            private GuildwarDefenseStatus subStatus;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public GuildwarDefenseResponse()
            {
            }

            public GuildwarDefenseStatus SubStatus
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }
        #endregion /// GuildwarDefenseResponse

        #region GuildwarRegisterResponse
        public class GuildwarRegisterResponse : UserInterfaceWithChatRequestResponse
        {
            /// <summary>
            /// Values run from Success = 0 to DevModeException = 8, with Disqualified = 7 here.
            /// </summary>
            public enum GuildwarRegisterStatus
            {
                Success,
                Failure,
                InvalidBenchSize,
                InvalidMember,
                CannotRegisterAtThisMoment,
                AlreadyRegister,
                PromotionNeeded,
                Disqualified,
                DevModeException,
            }

            /// <summary>
            /// Until assigned, this holds 0, which is Success.
            /// </summary>
            private GuildwarRegisterStatus subStatus;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public GuildwarRegisterResponse()
            {
            }

            public GuildwarRegisterStatus SubStatus
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }
        #endregion /// GuildwarRegisterResponse

        #region StartMatchupResponse
        public class StartMatchupResponse : UserInterfaceWithChatRequestResponse
        {
            /// <summary>
            /// Unlike the other guild war status enums, DevModeException is not last here: it is
            /// 10, followed by Disqualified = 11 and AutomatchInvalid = 12. Same-named members
            /// therefore have different numbers across these enums (Disqualified is 7 in the
            /// register enum, 5 in the end enum and 4 in the data enum), so convert between them by
            /// name, not by int.
            /// </summary>
            public enum StartMatchupStatus
            {
                Success,
                Failure,
                NoActiveGuildwar,
                NotAClanMember,
                AlreadyMatchup,
                NotEnoughEnergy,
                PromotionNeeded,
                InvalidBenchSize,
                InvalidMember,
                NoOpponentFound,
                DevModeException,
                Disqualified,
                AutomatchInvalid,
            }

            /// <summary>
            /// Until assigned, this holds 0, which is Success.
            /// </summary>
            private StartMatchupStatus subStatus;
            /// <summary>
            /// MatchupClanId and MatchupClanName are plain fields and stay null until the response
            /// is filled.
            /// </summary>
            public string MatchupClanId;
            public string MatchupClanName;

            public StartMatchupStatus SubStatus
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public StartMatchupResponse()
            {
            }
        }
        #endregion /// StartMatchupResponse

        #region PrematuredEndMatchupResponse
        public class PrematuredEndMatchupResponse : UserInterfaceWithChatRequestResponse
        {
            /// <summary>
            /// Values run from Success = 0 to DevModeException = 6.
            /// </summary>
            public enum EndMatchupStatus
            {
                Success,
                Failure,
                AlreadyOver,
                ToSoon,
                VictoryError,
                Disqualified,
                DevModeException,
            }

            /// <summary>
            /// Victory defaults to false, so a response read before it is set reads as no victory.
            /// </summary>
            public bool Victory;

            private EndMatchupStatus subStatus;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PrematuredEndMatchupResponse()
            {
            }

            public EndMatchupStatus SubStatus
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }
        #endregion /// PrematuredEndMatchupResponse

        #region GetGuildwarDataResponse
        public class GetGuildwarDataResponse : UserInterfaceRequestResponse
        {
            /// <summary>
            /// Values run from Success = 0 to DevModeException = 5, with Disqualified = 4 here.
            /// </summary>
            public enum GetGuildwarDataResponseStatus
            {
                Success,
                Failure,
                NoClan,
                NoOpponent,
                Disqualified,
                DevModeException,
            }

            private GuildwarData m_guildwardata;
            private bool m_WasGuildwarUpdated;
            /// <summary>
            /// Until assigned, this holds 0, which is Success, and m_WasGuildwarUpdated above
            /// starts false.
            /// </summary>
            private GetGuildwarDataResponseStatus subStatus;
            public GuildwarData GuildwarData
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public bool WasGuildwarUpdated
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public GetGuildwarDataResponse()
            {
            }

            public GetGuildwarDataResponseStatus SubStatus
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }
        #endregion /// GetGuildwarDataResponse

        #region GuildwarData
        public partial class GuildwarData
        {
            /// <summary>
            /// A new instance holds DateTime.MinValue here, zero for the matchup id, clan level,
            /// assaults, round and season, false for disqualification, and null for the names and
            /// opponents list.
            /// </summary>
            private DateTime m_timeset;
            private string m_opponent_clan_name;
            private string m_opponent_clan_alias;
            private int m_opponent_clan_level;
            private List<GuildwarOpponent> m_opponents;
            private int m_matchup_id;
            private bool m_clan_user_disqualified;
            private int m_assault_remaining;
            private int m_roundId;
            private int m_seasonId;

            public DateTime TimeSet
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public string OpponentClanName
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public string OpponentClanAlias
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public int OpponentClanLevel
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public List<GuildwarOpponent> Opponents
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
            public int MatchupId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }
        #endregion /// GuildwarData
        #endregion /// Guildwar
    }

    /// <summary>
    /// Whether a daily-login calendar is shown, as the calendar definitions write it.
    /// </summary>
    public enum VisibilityType
    {
        /// <summary>
        /// FALSE is 0 and TRUE is 1, so default(VisibilityType) and a fresh
        /// DailyLoginInfos.visibility are FALSE. ToString gives the upper-case names.
        /// </summary>
        FALSE,
        TRUE,
    }
}
