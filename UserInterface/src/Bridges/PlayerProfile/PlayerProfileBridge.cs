/*
 * Connects the game's player profile component to the UI. The constructor subscribes to the
 * profile's events and relays them, either as this bridge's own events or as messages to the UI;
 * Destroy detaches the same handlers. At construction it also fills CurrencyData's static lookup
 * tables from the wallet ids that the meta component defines. Public request methods forward UI
 * actions (name change, loadout save, hero votes, quest progress and claims, calendar claims,
 * debug commands) to the profile or achievement components, turning results into view objects.
 * Level-ups become a LevelUpVO that stays stored for the UI to read.
 */
using System;
using System.Collections.Generic; // List, Dictionary
using System.Linq; // Cast, OfType, Where, All, SelectMany, Distinct
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;
using Game;
using UserInterface;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;
using Newtonsoft.Json;
using Ixtarex.Engine;
using static Game.PlayerProfileComponent;
using MatcherPlayerProfileItem = Game.MatcherComponent.MatcherPlayerProfileItem;

namespace UserInterface.Bridges.PlayerProfile
{
    using Constants = Game.Constants;

    public partial class PlayerProfileBridge : Bridge
    {
        public delegate void CurrencyChangedHandler(object sender, CurrencyChangedEventArgs args);
        public delegate void EnergyChangedHandler(object sender, EnergyChangedEventArgs args);

        public const int DAILY_LOGIN_INDEX = 0;

        private static bool forceDailyLogin;

        private List<CalendarVO> calendars;

        /// <summary>
        /// Cache of other players' profiles keyed by fed id. GetPlayerProfileRequest reads it and
        /// adds the ids it lacks.
        /// </summary>
        public Dictionary<string, MatcherPlayerProfileItem> PlayerProfileDict;
        /// <summary>
        /// Set by LevelUpHandler through PlayerLevelUpData. While it is non-null,
        /// CheckForPlayerLevelUp reports a pending level-up.
        /// </summary>
        private LevelUpVO _playerLevelUpData;
        private List<int> _tutorialLoadout;
        private string _dailyCalendarId;

        #region Debug
        /// <summary>
        /// Write-only debug switch. It stores into a static field, so it is shared by every bridge
        /// instance.
        /// </summary>
        [Debug("Menu")]
        public static bool ForceDailyLogin { set => forceDailyLogin = value; }

        #endregion


        #region References

        /// <summary>
        /// The bridge the UI root registered for this type.
        /// </summary>
        public static PlayerProfileBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(PlayerProfileBridge)) as PlayerProfileBridge; } }

        protected MetaComponent MetaComponentRef { get; }
        protected DailyLoginRewardComponent DailyRewardComponentRef { get; }
        protected ProfileManagerComponent ProfileManagerComponentRef { get; }
        /// <summary>
        /// An alias of the PlayerProfile property inherited from Bridge, which the constructor,
        /// Destroy and the requests all go through.
        /// </summary>
        protected PlayerProfileComponent PlayerProfileComponentRef => PlayerProfile;

        #endregion

        #region Properties

        /// <summary>
        /// RegisterCalendars replaces the whole list at once rather than adding to it.
        /// </summary>
        public List<CalendarVO> Calendars { get => calendars; private set => SetVariable(nameof(Calendars), value, ref calendars); }
        public LevelUpVO PlayerLevelUpData { set => SetVariable(nameof(PlayerLevelUpData), value, ref _playerLevelUpData); }

        /// <summary>
        /// Filled once in the constructor. The event ids are a subset of CurrencyIDs, not a
        /// separate set.
        /// </summary>
        public List<string> CurrencyIDs { get; }
        public List<string> EventCurrencyIDs { get; }
        public List<string> EnergyIDs { get; }
        public List<string> ChampionIDs { get; }
        public List<int> TutorialLoadout { set => SetVariable(nameof(TutorialLoadout), value, ref _tutorialLoadout); }
        public string DailyLoginCalendarId { set => SetVariable(nameof(DailyLoginCalendarId), value, ref _dailyCalendarId); }

        #endregion

        #region EventHandlers

        public event CurrencyChangedHandler CurrencyChanged;

        public event EnergyChangedHandler EnergyChanged;

        public event EventHandler ProfileUpdate;

        public event EventHandler ItemPurchasedInInbox;

        #endregion

        #region MonoBehaviours and Initializers
        /// <summary>
        /// Takes the game definition's meta component the level-up handler reads, and attaches to
        /// the root's profile the handlers Destroy detaches.
        /// </summary>
        public PlayerProfileBridge()
        {
            // Must be assigned before the wallet id lists below, which read the currency and
            // energy types from it.
            MetaComponentRef = GameApplication.Instance.GameDefinition.GetComponent<MetaComponent>(true);

            PlayerProfileComponentRef.OnCurrencyChanged += ProfileCurrencyChangedHandler;
            PlayerProfileComponentRef.OnEnergyChanged += ProfileEnergyChangedHandler;
            PlayerProfileComponentRef.ItemPurchasedInInbox += ProfileItemPurchasedInInboxHandler;
            PlayerProfileComponentRef.CrmRefreshed += CrmRefreshedHandler;
            PlayerProfileComponentRef.InboxRefreshed += InboxRefreshedHandler;
            PlayerProfileComponentRef.SocialRefreshed += SocialRefreshedHandler;
            PlayerProfileComponentRef.OnPlayerLevelUp += LevelUpHandler;
            PlayerProfileComponentRef.MobaRewardEarnedEvent += MobaRewardEarnedHandler;
            // The profile-loaded notification goes through the game object's handler table rather
            // than a C# event, and is relayed as ProfileUpdate.
            PlayerProfileComponentRef.GameObject.AddHandler(ProfileComponent.ProfileLoaded, ProfileUpdateHandler);

            // The wallet's ids as the meta component defines them: its currencies (the event
            // ones also on their own) and its energies; then what the UI shows of each.
            CurrencyIDs = MetaComponentRef.CurrencyTypes;
            // FindAll copies out the currencies whose category is Event. Example: CurrencyTypes
            // ["soft", "gem", "halloween"] with only "halloween" in the Event category gives
            // ["halloween"].
            EventCurrencyIDs = CurrencyIDs.FindAll(id => MetaComponentRef.GetCurrency(id).Category == Game.Currency.Type.Event);
            EnergyIDs = MetaComponentRef.EnergyTypes;
            // Each fetch reads the id lists above, so they run after them. Each fetch replaces a
            // static CurrencyData table, so a second bridge instance overwrites the first one's
            // tables.
            FetchCurrenciesPaths();
            FetchCurrenciesLocIds();
            FetchCurrenciesLocIcons();
            FetchCurrenciesNECPackId();
            FetchShopCurrenciesPaths();
            FetchEventCurrencyRedirections();
        }

        /// <summary>
        /// Detaches each of the nine handlers the constructor attached. Otherwise the profile would
        /// keep calling into a destroyed bridge.
        /// </summary>
        public override void Destroy()
        {
            PlayerProfileComponentRef.OnCurrencyChanged -= ProfileCurrencyChangedHandler;
            PlayerProfileComponentRef.OnEnergyChanged -= ProfileEnergyChangedHandler;
            PlayerProfileComponentRef.ItemPurchasedInInbox -= ProfileItemPurchasedInInboxHandler;
            PlayerProfileComponentRef.CrmRefreshed -= CrmRefreshedHandler;
            PlayerProfileComponentRef.InboxRefreshed -= InboxRefreshedHandler;
            PlayerProfileComponentRef.SocialRefreshed -= SocialRefreshedHandler;
            PlayerProfileComponentRef.MobaRewardEarnedEvent -= MobaRewardEarnedHandler;
            PlayerProfileComponentRef.OnPlayerLevelUp -= LevelUpHandler;
            PlayerProfileComponentRef.GameObject.RemoveHandler(ProfileComponent.ProfileLoaded, ProfileUpdateHandler);

            base.Destroy();
        }

        #endregion

        #region Internals

        /// <summary>
        /// Event ids are already in CurrencyIDs, so the second loop writes the same keys again. The
        /// indexer overwrites rather than throwing. Example: with CurrencyIDs ["soft", "halloween"]
        /// and EventCurrencyIDs ["halloween"], the table ends with two entries.
        /// </summary>
        private void FetchCurrenciesPaths()
        {
            CurrencyData.CurrencyPaths = new Dictionary<string, string>();

            foreach (string id in CurrencyIDs)
            {
                CurrencyData.CurrencyPaths[id] = PlayerProfileComponentRef.GetWalletCurrencyPath(id);
            }
            foreach (string id in EventCurrencyIDs)
            {
                CurrencyData.CurrencyPaths[id] = PlayerProfileComponentRef.GetWalletCurrencyPath(id);
            }
            foreach (string id in EnergyIDs)
            {
                CurrencyData.CurrencyPaths[id] = PlayerProfileComponentRef.GetWalletCurrencyPath(id);
            }
        }

        /// <summary>
        /// Built like the path table, with the same overlap between currency and event ids.
        /// </summary>
        private void FetchCurrenciesLocIds()
        {
            CurrencyData.CurrencyLocIds = new Dictionary<string, string>();

            foreach (string id in CurrencyIDs)
            {
                CurrencyData.CurrencyLocIds[id] = PlayerProfileComponentRef.GetWalletCurrencyLocId(id);
            }
            foreach (string id in EventCurrencyIDs)
            {
                CurrencyData.CurrencyLocIds[id] = PlayerProfileComponentRef.GetWalletCurrencyLocId(id);
            }
            foreach (string id in EnergyIDs)
            {
                CurrencyData.CurrencyLocIds[id] = PlayerProfileComponentRef.GetWalletCurrencyLocId(id);
            }

            // Champion points get localized text straight from Localization under the
            // CPOINTS_CURRENCY_ID key. Because this is written last, it replaces any wallet value
            // for that id.
            CurrencyData.CurrencyLocIds["championPoints"] = GameApplication.Instance.World.Localization.Get("LOC_BTN_CHAMPION_POINTS_ABBR");
        }

        private void FetchCurrenciesLocIcons()
        {
            CurrencyData.CurrencyLocIcons = new Dictionary<string, string>();

            foreach (string id in CurrencyIDs)
            {
                CurrencyData.CurrencyLocIcons[id] = PlayerProfileComponentRef.GetWalletCurrencyLocIcon(id);
            }
            foreach (string id in EventCurrencyIDs)
            {
                CurrencyData.CurrencyLocIcons[id] = PlayerProfileComponentRef.GetWalletCurrencyLocIcon(id);
            }
            foreach (string id in EnergyIDs)
            {
                CurrencyData.CurrencyLocIcons[id] = PlayerProfileComponentRef.GetWalletCurrencyLocIcon(id);
            }

            // Fixed icons for the human and meow coin currencies, written after the wallet loops
            // so they win over any wallet icon for those ids.
            const string humanLocIconPath = "images/currency/goingbananas/icon_human_64.png";
            const string meowCoinLocIconPath = "images/ui/champions_unit_XL/mouser/mouser_currency_XL_64.png";
            CurrencyData.CurrencyLocIcons[CurrencyData.HUMAN_CURRENCY_ID] = humanLocIconPath;
            CurrencyData.CurrencyLocIcons[CurrencyData.MEOW_COIN_CURRENCY_ID] = meowCoinLocIconPath;
        }

        /// <summary>
        /// Pack ids are looked up for just three currencies: points, coins (the soft currency) and
        /// meow coin.
        /// </summary>
        private void FetchCurrenciesNECPackId()
        {
            CurrencyData.CurrencyNECPackIds = new Dictionary<string, string>();

            CurrencyData.CurrencyNECPackIds[CurrencyData.POINTS_CURRENCY_ID] = PlayerProfileComponentRef.GetWalletCurrencyNECPackId(CurrencyData.POINTS_CURRENCY_ID);
            CurrencyData.CurrencyNECPackIds[CurrencyData.COINS_CURRENCY_ID] = PlayerProfileComponentRef.GetWalletCurrencyNECPackId(CurrencyData.COINS_CURRENCY_ID);
            CurrencyData.CurrencyNECPackIds[CurrencyData.MEOW_COIN_CURRENCY_ID] = PlayerProfileComponentRef.GetWalletCurrencyNECPackId(CurrencyData.MEOW_COIN_CURRENCY_ID);
        }

        private void FetchShopCurrenciesPaths()
        {
            int numShopCurrencyPaths = 3;
            CurrencyData.ShopCurrencyPaths = new Dictionary<string, string>(numShopCurrencyPaths);

        }

        private void FetchEventCurrencyRedirections()
        {
            // Keeps only the time-limited calendars whose SEM id is the currency-icon one. Count()
            // runs this query to size both tables.
            var eventCalendars = PlayerProfileComponentRef.GetCalendarList().OfType<TimeLimitedCalendarEvent>().Where(s => s.SemID == Game.Constants.SEM_ID_CURRENCY_ICON);

            CurrencyData.EventCurrencyRedirection = new Dictionary<string, string>(eventCalendars.Count());
            CurrencyData.EventCurrencyNECRedirection = new Dictionary<string, string>(eventCalendars.Count());
            foreach (TimeLimitedCalendarEvent calendar in eventCalendars)
            {
                // Each matching calendar supplies two fields from its result: the event currency
                // to redirect to, and a pack id.
                string eventRedirection = calendar.Result.Fields[Constants.FIELD_ID_EVENT_CURRENCY];
                string eventNecRedirection = calendar.Result.Fields[Constants.FIELD_NEC_PACK_ID];

                // Add, unlike the indexer used in the other tables, throws ArgumentException if
                // two matching calendars share a CalendarID.
                CurrencyData.EventCurrencyRedirection.Add(calendar.CalendarID, eventRedirection);
                CurrencyData.EventCurrencyNECRedirection.Add(calendar.CalendarID, eventNecRedirection);
            }
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Passes the profile's sender and arguments on unchanged. With no subscribers, the
        /// null-conditional call does nothing.
        /// </summary>
        protected virtual void ProfileCurrencyChangedHandler(object sender, CurrencyChangedEventArgs e)
        {
            CurrencyChanged?.Invoke(sender, e);
        }

        protected virtual void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs e)
        {
            EnergyChanged?.Invoke(sender, e);
        }

        protected virtual void ProfileItemPurchasedInInboxHandler(object sender, EventArgs e)
        {
            ItemPurchasedInInbox?.Invoke(sender, e);
        }

        protected virtual void CrmRefreshedHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Although raised for the inbox, this sends the CRM refresh time, formatted by
        /// Localization, as "setLastCrmRefresh".
        /// </summary>
        protected virtual void InboxRefreshedHandler(object sender, EventArgs e)
        {
            // CRM messages
            string lastRefreshTime = Localization.ParseDateTime(PlayerProfileComponentRef.GetCRMLastRefreshTime());
            SendMessage("setLastCrmRefresh", lastRefreshTime);
        }

        /// <summary>
        /// Sends the invite messages' last update time, formatted the same way, as
        /// "setLastSocialRefresh".
        /// </summary>
        protected virtual void SocialRefreshedHandler(object sender, EventArgs e)
        {
            // InviteMessages
            string lastRefreshTime = Localization.ParseDateTime(PlayerProfileComponentRef.GetInviteMessageLastUpdated());
            SendMessage("setLastSocialRefresh", lastRefreshTime);
        }

        /// <summary>
        /// Tells the UI the experience the next story quest gives (0 when every one is finished).
        /// </summary>
        public void CheckLevelUp(int exp = 0)
        {
            // The UI message is named after this method, "CheckLevelUp", and carries the
            // experience value.
            SendMessage(nameof(CheckLevelUp), exp);
        }

        /// <summary>
        /// The journal's quest sets, by index: 0 the daily quests, 1 the achievements.
        /// </summary>
        static readonly AchievementType[] QuestSets = { AchievementType.Daily, AchievementType.Achievement };

        /// <summary>
        /// The quests of a journal set with the player's progress on each, and how many of them are
        /// finished (claimed).
        /// </summary>
        public (int completedCount, List<UserInterface.Bridges.Quest.VO.QuestVO> quests) GetQuests(int index)
        {
            // QuestSets has two entries, so any index other than 0 or 1 throws
            // IndexOutOfRangeException.
            AchievementType type = QuestSets[index];
            List<UserInterface.Bridges.Quest.VO.QuestVO> quests = new List<UserInterface.Bridges.Quest.VO.QuestVO>();
            // The list is replaced inside GetAchievementData's callback. If that callback has not
            // run by the return, the empty list made above is returned.
            AchievementComponent.Instance.GetAchievementData(list => quests = list.Select(data =>
            {
                // Falls back to the achievement data itself when the profile has no state for it,
                // so the data's own progression and flags fill the view object.
                AchievementState state = PlayerProfileComponentRef.GetAchievementByType(data, type) ?? data;
                return new UserInterface.Bridges.Quest.VO.QuestVO(data) { CurrentCount = state.progression, GoalCount = data.RequiredAmount, IsCompleted = state.Completed, IsClaimed = state.Claimed };
            }).ToList(), type);
            // Counts the quests whose IsFinished is true. Example: five quests of which two are
            // finished give (2, list of five).
            return (quests.Count(quest => quest.IsFinished), quests);
        }

        /// <summary>
        /// Brings the quest of that id to the target progress; gives the rewards it holds.
        /// </summary>
        public RewardVO[] IncrementQuestWithRewards(string id, int missionId, uint target)
        {
            // The map lookup throws KeyNotFoundException for an unknown id. The quest's own goal
            // type, not a journal set, picks which profile state to move.
            AchievementData data = AchievementComponent.Instance.achievementsMap[id];
            PlayerProfileComponentRef.GetAchievementByType(data, data.Goal.Type).SetProgress(target);
            return QuestRewards(data);
        }

        /// <summary>
        /// Claims the quest of that id; gives the rewards it held.
        /// </summary>
        public RewardVO[] CollectQuestReward(int missionId)
        {
            // The numeric mission id is turned into the map key. Example: 42 looks up "42".
            AchievementData data = AchievementComponent.Instance.achievementsMap[missionId.ToString()];
            // Claims with no callback, then builds the reward list from the same data.
            AchievementComponent.Instance.ClaimAchievement(data.Goal.Type, data.Id, null);
            return QuestRewards(data);
        }

        RewardVO[] QuestRewards(AchievementData data)
        {
            // Flattens each reward entry's items into one array. Example: two entries holding
            // three and one items give four RewardVOs.
            return data.Rewards.SelectMany(reward => reward.Rewards).Select(item => RewardVO.PrepareLevelUpReward(Root, item)).ToArray();
        }

        /// <summary>
        /// Whether the player levelled up (the level-up data waits to be shown).
        /// </summary>
        public bool CheckForPlayerLevelUp()
        {
            // Stays true once a level-up has been handled, since no shown code clears the stored
            // data.
            return _playerLevelUpData != null;
        }

        protected virtual void LevelUpHandler(object sender, PlayerLevelUpEventArgs e)
        {
            // The event's old and new values are mapped through GetPlayerLevel. Their difference
            // is what the description reports.
            int prevLevel = MetaComponentRef.GetPlayerLevel(e.OldLevel);
            int newLevel = MetaComponentRef.GetPlayerLevel(e.NewLevel);

            LevelUpVO luVo = new LevelUpVO();
            luVo.PrevLevel = prevLevel;
            luVo.CurrentLevel = newLevel;
            // Fills the localized text with the number of levels gained. Example: PrevLevel 3 and
            // CurrentLevel 5 give "2".
            luVo.Description = Root.GetLocFormattedText("LOC_POPUPS_PLAYER_AUTO_LEVEL_UP_REWARDS", new string[1] { ((luVo.CurrentLevel - luVo.PrevLevel)).ToString() });

            List<RewardVO> rewards = new List<RewardVO>();
            // The reward range uses the raw event values shifted by one, not the mapped levels
            // above.
            foreach (LevelRewardData levelRewardData in MetaComponentRef.GetPlayerLevelAllRewards(e.OldLevel + 1, e.NewLevel + 1))
            {
                foreach (ItemReward item in levelRewardData.Rewards)
                {
                    RewardVO reward = RewardVO.PrepareLevelUpReward(Root, item);
                    rewards.Add(reward);

                    // Three specific reward ids also send an analytics data point, each with type
                    // 3, step 6, source "Player_Level" and category "Rewards".
                    if (reward.Id == "LUIWIRewardID")
                    {
                        sendRewardsDataPointDeltaDNA(3, 6, "Player_Level", "Rewards", "LUIWIRewardID");
                    }
                    if (reward.Id == "LUHRARewardID")
                    {
                        sendRewardsDataPointDeltaDNA(3, 6, "Player_Level", "Rewards", "LUHRARewardID");
                    }
                    if (reward.Id == "LUWCRewardID")
                    {
                        sendRewardsDataPointDeltaDNA(3, 6, "Player_Level", "Rewards", "LUWCRewardID");
                    }
                }
            }
            luVo.Rewards = rewards;

            // Storing the data through SetVariable is what makes CheckForPlayerLevelUp return true
            // afterwards.
            PlayerLevelUpData = luVo;
        }

        /// <summary>
        /// Records a rewards data point of the analytics: its type and step, the source, the
        /// category and the reward's id.
        /// </summary>
        private void sendRewardsDataPointDeltaDNA(int dataPointType, int step, string source, string category, string rewardId)
        {
            // Sends the values to the DeltaDNA SDK as a "rewardsDataPoint" event, keyed by their
            // parameter names.
            Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent("rewardsDataPoint", new Dictionary<string, object>
            {
                { "dataPointType", dataPointType },
                { "step", step },
                { "source", source },
                { "category", category },
                { "rewardId", rewardId },
            });
        }

        private void ProfileUpdateHandler(object sender, EventArgs e)
        {
            ProfileUpdate?.Invoke(sender, e);
        }

        #endregion EventHandlers

        #region Engine Callbacks
        private void RefreshChampionRatingsCallback(PlayerProfileComponent.RefreshHeroesVoteResult obj)
        {
            // Sends the vote result to the UI as JSON under "onRateChampion".
            SendMessage("onRateChampion", JsonConvert.SerializeObject(obj));
        }

        #endregion Engine Callbacks

        #region Bridge Requests

        public void SaveChineseLicenseString()
        {
            PlayerProfileComponentRef.UpdateCurrentStringData(
                  PlayerProfileComponent.EPlayerProfileCustomReason.SET_LICENSE_READ
            );
        }

        public void ChangePlayerName(string playerName, Action<PlayerProfileComponent.ChangePlayerNameResponse> callback)
        {
            PlayerProfileComponentRef.ChangePlayername(playerName, true, callback);
        }

        public void SendPushNotificationRequestAnswer(bool accepted)
        {
            PlayerProfileComponentRef.SendPushNotificationRequestAnswer(accepted);
        }

        public void GetPlayerProfileRequest(string fedId, Action<MatcherPlayerProfileItem> callback)
        {
            // The bot id is answered with a profile item wrapping the player's own profile. It
            // makes no request and adds nothing to the cache.
            if (fedId == "BOT0000")
            {
                callback(new MatcherPlayerProfileItem() { Profile = Root.Profile });
            }
            else if (PlayerProfileDict.ContainsKey(fedId))
            {
                callback(PlayerProfileDict[fedId]);
            }
            else
            {
                // If profile is not found in PlayerProfileDict (e.g. BattleHistory), execute the
                // playerprofilerequest and call back with the cached profile
                PlayerProfileComponentRef.GetPlayerProfileRequest(fedId);
                PlayerProfileDict.Add(fedId, PlayerProfileComponentRef.GetPlayerProfileItem());
                callback(PlayerProfileDict[fedId]);
            }
        }

        public void ShowPlayerProfile(string fedId, bool showGuildDefense = false, Action<string> onGroupInvite = null)
        {
            // Requests the side opposite the player's own: BONUS_PLAYER2 when the player is
            // BONUS_PLAYER1, and BONUS_PLAYER1 in every other case.
            MatcherPlayerProfileItem.UserSide validSide = (Root.Profile.MatcherProfile.Side == MatcherPlayerProfileItem.UserSide.BONUS_PLAYER1)
                ? MatcherPlayerProfileItem.UserSide.BONUS_PLAYER2
                : MatcherPlayerProfileItem.UserSide.BONUS_PLAYER1;
            PlayerProfileComponentRef.GetPlayerProfileSetViewRequest(validSide, response =>
            {
                ShowProfile(response, showGuildDefense, onGroupInvite);
            }, fedId);
        }

        /// <summary>
        /// Shows the player's profile pop-up with that profile, whether it shows the guild defense,
        /// and what a group invite from it does.
        /// </summary>
        private void ShowProfile(MatcherPlayerProfileItem profile, bool showGuildDefense, Action<string> onGroupInvite)
        {
            // The pop-up type is found by its name, and all three values reach it packed in one
            // tuple.
            Root.PopUpStack.Push(Type.GetType("UserInterface.Controls.Social.PlayerProfilePopUp"), Tuple.Create(profile, showGuildDefense, onGroupInvite));
        }

        public void ShowRewardDetails(RewardVO reward)
        {
            string rewardJson = JsonConvert.SerializeObject(reward, new JsonSerializerSettings { MaxDepth = 99 });

            SendMessage("showRewardDetails", rewardJson);
        }

        public void ShowCurrencyPreview(string id)
        {
            SendMessage("showCurrencyPreview", id);
        }

        public void TutorialSaveLoadout(string gameMode, List<int> loadout)
        {
            // On a non-null response, this refreshes the stored heroes state. It then tells the
            // tutorial bridge whether Status is 1. The status is logged in every case; a null
            // response logs an empty value.
            PlayerProfileComponentRef.SaveLoadoutRequest(gameMode, loadout, response =>
            {
                if (response != null)
                {
                    PlayerProfileComponentRef.RequestHeroesStateDataStorage();

                    Root.BridgesByType[Type.GetType("UserInterface.Bridges.Tutorial.TutorialBridge")].SendMessage("onSaveLoadout", response.Status == 1);
                }
                Ixtarex.Log.Info("RESPONSE FROM ClientSaveLoadoutRequest : " + response?.Status);
            });
        }

        public void RateChampion(string championID, HeroVote heroVote, Action<PlayerProfileComponent.VoteResult> callback)
        {
            PlayerProfileComponentRef.PostHeroVote(championID, heroVote, callback);
        }

        /// <summary>
        /// The view objects of the champions the profile owns, in the profile's order.
        /// </summary>
        public List<ChampionVO> GetChampionCollection()
        {
            // Builds new view objects on every call, each given this bridge's Root.
            return PlayerProfile.Heroes.ConvertAll(hero => new ChampionVO(hero) { Root = Root });
        }

        /// <summary>
        /// The view object of the profile's champion of that unique id; null when it owns none.
        /// </summary>
        public ChampionVO GetChampionFromCollectionByID(int uniqueID)
        {
            // Builds the whole collection and returns the first champion with that unique id, or
            // null when none matches.
            return GetChampionCollection().Find(champion => champion.UniqueID == uniqueID);
        }

        /// <summary>
        /// Collects calendars per SEM id in the order given, so repeating an id repeats its
        /// calendars. Example: ["a", "b"] with two and one matching calendars gives three VOs, a's
        /// first.
        /// </summary>
        public void RegisterCalendars(List<string> semIDs)
        {
            List<CalendarVO> calendarVOs = new List<CalendarVO>();

            foreach (string semID in semIDs)
            {
                List<TimeLimitedCalendarEvent> calendars = PlayerProfileComponentRef.GetCalendarList().Where(item => item.SemID == semID).ToList();

                foreach (TimeLimitedCalendarEvent calendarData in calendars)
                {
                    CalendarVO calendarVO = new CalendarVO(calendarData);
                    calendarVOs.Add(calendarVO);
                }
            }

            Calendars = calendarVOs;
        }

        /// <summary>
        /// Tells the views that the profile's inventory changed (ProfileUpdate), then calls back.
        /// </summary>
        public void RefreshInventory(bool forced, Action callback)
        {
            // Raised with this bridge as sender, then the callback runs; a null callback is
            // skipped.
            ProfileUpdate?.Invoke(this, EventArgs.Empty);
            callback?.Invoke();
        }

        public void ClaimDailyRewards(Action<PlayerProfileComponent.CalendarResult> callback)
        {
            // Claims the rewards of the daily-login SEM id's calendar, and passes the result to
            // the callback.
            PlayerProfileComponentRef.ClaimCalendarRewards(Game.Constants.SEM_ID_DAILY_LOGIN, callback);
        }

        public void GetClaimRewardsForSpendingEvent(string eventId, Action<ClaimedSpendingEventMilestoneRewards> callback)
        {
            PlayerProfileComponentRef.ClaimSpendingEventMilestoneRewards(eventId, callback);
        }

        public void NeedsChatRefresh(bool refresh)
        {
        }

        public void RefreshChats(bool forced = false)
        {
        }

        #region DEBUG
        [Debug("Currencies/Default")]
        public void DebugAddCurrency(string currency, int amount, Action<UserInterfaceRequestResponse> callback = null)
        {
            // Debug requests are named with the "DEBUG_" prefix before the constant. Here the
            // currency and amount go in under the profile's constant keys.
            PlayerProfileComponentRef.GenericUserInterfaceRequest(String.Concat("DEBUG_", Constants.DEBUG_ADD_CURRENT), new Dictionary<String, Object> { { Constants.CURRENCY_TYPE, currency }, { Constants.EVENT_VAR_NUMBER, amount } }, callback);
        }

        [Debug("Currencies/Default")]
        public void DebugModifyElo(string action, int amount)
        {
            PlayerProfileComponentRef.GenericUserInterfaceRequest(String.Concat("DEBUG_", Constants.DEBUG_CHANGE_ELO), new Dictionary<String, Object> { { action, amount } });
            // Also shows a generic alert naming the action and amount requested.
            Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new UserInterface.Controls.GenericAlert.PopUpArgs { TitleStrID = "Elo Change Notification", MessageStrID = String.Format("Doing an action {0} of type {1}", action, amount) });

        }

        [Debug("Currencies/Default")]
        public void DebugResetAllCurrencies()
        {
            PlayerProfileComponentRef.GenericUserInterfaceRequest(String.Concat("DEBUG_", Constants.DEBUG_RESET_ALL));
        }

        [Debug("Currencies/Default")]
        public void DebugAddPlayerLevel(int level, Action<UserInterfaceRequestResponse> callback = null)
        {
            PlayerProfileComponentRef.GenericUserInterfaceRequest(String.Concat("DEBUG_", Constants.ADD_PLAYER_LEVEL), new Dictionary<String, Object> { { "EventVarNumber", level } }, callback);
        }

        [Debug("War Chest")]
        public void DebugResetChestTimer(int quantity = 10)
        {
            // Sends the quantity, 10 by default, under "EventPayload".
            PlayerProfileComponentRef.GenericUserInterfaceRequest(String.Concat("DEBUG_", Constants.GIVE_CHEST_TIMES), new Dictionary<String, Object> { { "EventPayload", quantity } });
        }
        #endregion


        #endregion Bridge Requests
    }
}
