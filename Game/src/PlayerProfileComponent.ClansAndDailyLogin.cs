using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading;

using Ixtarex.Util;
using Ixtarex.Collections;
using Ixtarex.Templates;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using System.Runtime.CompilerServices;
using Ixtarex.OnlinePlatform;
using Ixtarex.Aspects;
using Math = System.Math;
using Newtonsoft.Json.Linq;
using Screen = Game.Tracking.Screen;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
    {
        // This is called when you want to incriment the tuzorial counter over some numbers of batles with  tutorial segment
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncTriggerCounter(string tutoBlock)
        {
            if (tutoBlock == "1_2")
            {
                count = ((count) % 3) + 1;

                object param = count;
                SendTrigger("12", "menu_upg", "possession", 0F, ref param);

            }

        }
        /// <summary>
        /// A tutorial trigger of the game (tutorial block, screen, trigger name, delay in seconds, its parameter),
        /// handed to the tutorial UI: RULING 9 relay, raised as TutorialTriggerSent; a handler may change the parameter.
        /// </summary>
        public delegate void TutorialTriggerHandler(string tutoBlock, string screen, string trigger, float delay, ref object param);
        public static event TutorialTriggerHandler TutorialTriggerSent;

        public void SendTrigger(string tutoBlock, string screen, string trigger, float delay, ref object param)
        {
            TutorialTriggerSent?.Invoke(tutoBlock, screen, trigger, delay, ref param);
        }

        //The game asks for a level when: First time AND (2h waiting in background OR beginning of session)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AskLevelToLoad(Action<LevelToLoadResult> callback = null)
        {
            if (Instance != null)
                GameManager.SceneManager.StartCoroutine(_AskLevelToLoad(callback));
		}

        /// <summary>
        /// Asks the game server which level to load (game command gameCmdLocalAskLevelToLoad); callback gets
        /// its LevelToLoadResult, or a failure when no such answer came.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private System.Collections.IEnumerator _AskLevelToLoad(Action<LevelToLoadResult> callback)
        {
            GameCmdComponent gamecmd = GameObject.GetComponent<GameCmdComponent>();
            gamecmd.CallReliable("gameCmdLocalAskLevelToLoad", response =>
            {
                if (callback != null)
                    callback(response as LevelToLoadResult ?? new LevelToLoadResult { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "Null response" });
            }, gamecmd.strGameCmdResponseInvalidId, gamecmd.levelSymbolInvalidId);
            yield break;
        }

        public event EventHandler<AchievementArgs> OnCompletedAchievement;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CompletedAchievement(AchievementData data, AchievementType type)
        {
            GameApplication.Instance.GameDefinition.GetComponent<AchievementComponent>(true).UpdateAchievementStar(type);
            // Dispatch the event that an achievement has been completed
            if (OnCompletedAchievement != null)
                OnCompletedAchievement(this, new AchievementArgs { Achi = data, Type = type });
        }
            
        /// <summary>
        /// The roadmap goals already unlocked (active or further) at the last check; null before the
        /// first.
        /// </summary>
        System.Collections.Generic.HashSet<string> unlockedGoals;

        /// <summary>
        /// The roadmap goals are checked: RoadmapGoalUnlocked tells whether one was unlocked since
        /// the last check (the first check only notes them).
        /// </summary>
        private void UpdateNewlyUnlockedGoals()
        {
            if (AchievementSection == null || AchievementSection.Goals == null)
                return;

            System.Collections.Generic.HashSet<string> unlocked = new System.Collections.Generic.HashSet<string>(AchievementSection.Goals.Where(goal => goal.Value != null && goal.Value.state != AchievementState.State.Disabled).Select(goal => goal.Key));
            RoadmapGoalUnlocked = unlockedGoals != null && unlocked.Any(goal => !unlockedGoals.Contains(goal));
            unlockedGoals = unlocked;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckRoadmapGoalUnlocked()
        {
            UpdateNewlyUnlockedGoals();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvokeGenericAchievement(string name, uint count = 1)
        {
            GameApplication.Instance.GameDefinition.GetComponent<AchievementComponent>(true).InvokeGeneric(name, count);
            GenericAchievementCallback?.Invoke(this, name, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClaimAchievement(AchievementType type, string id, Action<UserInterfaceRequestResponse> callback = null)
        {
            GameApplication.Instance.GameDefinition.GetComponent<AchievementComponent>(true).ClaimAchievement(type, id, callback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetPendingRewardChoices(Action<UserInterfaceRequestResponse> callback = null)
        {
            GameApplication.Instance.GameDefinition.GetComponent<AchievementComponent>(true).GetPendingRewardChoices(callback);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetAllAchievements()
        {
            GameApplication.Instance.GameDefinition.GetComponent<AchievementComponent>(true).ResetAllAchievements();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetAchievements(AchievementType type)
        {
            GameApplication.Instance.GameDefinition.GetComponent<AchievementComponent>(true).ResetAchievements(type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Achievement")]
        public static void DebugClaimAllTypeAchievement()
        {
            // Every achievement of every list is claimed in turn (those completed are).
            AchievementComponent achievements = GameApplication.Instance.GameDefinition.GetComponent<AchievementComponent>(true);
            foreach (AchievementData data in achievements.achievements)
                achievements.ClaimAchievement(achievements.GetListType(data), data.Id, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DebugClaimAllAchievement(AchievementType type)
        {
            // Every achievement of that type's list is claimed in turn (those completed are).
            AchievementComponent achievements = GameApplication.Instance.GameDefinition.GetComponent<AchievementComponent>(true);
            foreach (AchievementData data in achievements.achievements.Where(achievement => achievements.GetListType(achievement) == type))
                achievements.ClaimAchievement(type, data.Id, null);
        }
           
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DebugResetAllAchievement(AchievementType type)
        {
            PlayerProfileComponent.Instance.ResetAchievements(type);
        }

        [SyncReliable]
        public BlackMarketInfos BlackMarket { set; [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenBlackMarket()
        {
            OpenBlackMarket(false, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenBlackMarket(bool forceRefresh, Action<OpenBlackMarketResult> callback = null)
        {
            GameApplication.Instance.GameDefinition.GetComponent<BlackMarketComponent>(true).OpenBlackMarket(forceRefresh, callback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Online")]
        public static void DebugRefreshBlackMarket()
        {
            PlayerProfileComponent.Instance.OpenBlackMarket(true);
        }

        public event BuyBlackMarketItemDelegate OnBuyBlackMarketItem;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuyBlackMarketItem(int index, Action<UserInterfaceRequestResponse> callback = null)
        {
            GameApplication.Instance.GameDefinition.GetComponent<BlackMarketComponent>(true).BuyBlackMarketItem(index, response =>
            {
                // The server sold the slot: the player pays its price and gets its item, and the
                // buy is told (the black market's leaderboard counts it).
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    BlackMarketSlot slot = BlackMarket.Slots[index];
                    slot.Available = false;
                    OnPropertyChanged(nameof(BlackMarket));
                    AddCurrency(Game.Currencies.Soft, -slot.SellPrice, Game.Tracking.IncomeSource.Shop);
                    slot.Item.Give(this);
                    OnBuyBlackMarketItem?.Invoke(this, slot);
                }
                callback?.Invoke(response);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuyBlackMarketSlot(Action<UserInterfaceRequestResponse> callback = null)
        {
            GameApplication.Instance.GameDefinition.GetComponent<BlackMarketComponent>(true).BuyBlackMarketSlot(callback);
        }
        #region CAPTCHAS

        [SyncReliable][TemplateIgnoreAttribute]
        public CaptchaData Captcha { private set; [MethodImpl(MethodImplOptions.NoInlining)]
        get; }



        #endregion
        #region CLANS
        [TemplateIgnoreAttribute(true)]
        public string LastClaimedClanCheckIn { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                    if (!string.IsNullOrEmpty(value))
                    {
                        DateTime lastClanCheckIn = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                        if (lastClanCheckIn < DateTime.Now.AddDays(-8) || (this.LastClanCheckIn < DateTime.Now.AddDays(-7) && lastClanCheckIn < DateTime.Now.AddDays(-7)))
                        {
                        // RESET CLAN CONTRIBUTION WEEKLY
                        LastClanContributionReset = DateTime.Now;
                        }

                        LastClanContributionUpdate = DateTime.Now;
                    }
                }
            }

        /// <summary>
        /// True when the last clan check-in was the first of its day.
        /// </summary>
        public bool IsFirstClanLoginForTheDay { get; set; }

        [TemplateIgnoreAttribute(true)]
        public DateTime LastClanCheckIn { get { return lastClanCheckIn; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if ((this.LastClanCheckIn == static_default_DateTime && value != static_default_DateTime) || ((this.LastClanCheckIn.Year != value.Year || this.LastClanCheckIn.Month != value.Month || this.LastClanCheckIn.Day != value.Day)))
                {
                    this.IsFirstClanLoginForTheDay = true;
                }
                else if (this.IsFirstClanLoginForTheDay)
                {
                    this.IsFirstClanLoginForTheDay = false;
                }
                lastClanCheckIn = value;
            }
        }

        public event ClanUpdateEventDelegate ClanUpdateEvent;

        /// <summary>
        /// Tells the profile's clan listeners (ClanUpdateEvent) that the player joined or left
        /// the given clan; args is handed on to them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void JoinClanEvent(EventType type, Clan clan, EventArgs args)
        {
            if (this.ClanUpdateEvent != null)
                this.ClanUpdateEvent(args);
        }

        /// <summary>
        /// The match connection of this profile's player (null when not connected).
        /// </summary>
        public Connection PlayerConnection { get; set; }

        /// <summary>
        /// Names this profile in logs: its alias and its connection.
        /// </summary>
        public string DebugInfo
        {
            get { return string.Format("{0} ({1})", Alias, PlayerConnection); }
        }

        /// <summary>
        /// The profile property named key as a string, or defaultValue when the profile has no
        /// such property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAttribute(string key, string defaultValue)
        {
            var token = Properties != null ? Properties[key] : null;
            return token != null ? token.ToString() : defaultValue;
        }

        [SyncReliable][TemplateIgnoreAttribute]
        public DateTime NextAvailableClanJoin { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (value < DateTime.Now)
                {
                    if (ClanUpdateEvent != null)
                    {
                        ClanUpdateEvent(null);
                    }
                }

                else
                {
                    int timerSeconds = (int)(value - DateTime.Now).TotalSeconds;
                    SetBackgroundTimer(() => ClanUpdateEvent?.Invoke(null), timerSeconds);
                }
            }
        }

        [SyncReliable][TemplateIgnoreAttribute]
        public DateTime RefreshClanMemberInfo { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (value < DateTime.Now)
                {
                    if (CmpClanChat != null)
                    {
                        CmpClanChat.GetMembersInfo();
                    }
                }

                else if (CmpClanChat != null)
                {
                    int timerSeconds = Math.Min(Math.Max((int)(value - DateTime.Now).TotalSeconds, 0), ClanComponent.refreshClanMemberInfoDT_seconds);
                    SetBackgroundTimer(CmpClanChat.GetMembersInfo, timerSeconds);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Guild")]
        public static void ResetClanCooldownDebug()
        {
            GameComponentEx.DoGuildSyncAction(gc =>
            {
                gc.PlayerProfile.LastClaimedClanCheckIn = "";

                if (gc.CmpClan != null && gc.CmpClan.Clan != null)
                {
                    gc.Chat?.StopListeningTask();
                }

                gc.SaveAll();
                GameApplication.Instance.GameDefinition.GetComponent<UserInterfaceManager>(true).GoTo(GameComponentEx.MENU_FIRST_SCREEN);
            });
        }

        /// <summary>
        /// Runs the action on the world's thread once that many seconds have passed (also while the
        /// game is in the background).
        /// </summary>
        private void SetBackgroundTimer(Action action, int timerSeconds)
        {
            World world = World;
            _ = System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(Math.Max(timerSeconds, 0))).ContinueWith(_ => world.Context.Post(__ => action(), null));
        }

        /// <summary>
        /// A date the profile has really stored (not the default one).
        /// </summary>
        private static bool IsValidDate(DateTime date)
        {
            return date != default(DateTime) && date != DateTime.MaxValue;
        }

        // USERNAME CHANGED EVENT
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendClanEventNotification(ClientChatComponent sender, ChatMessage message, bool usernameChange)
        {
            if (this.ClanUpdateEvent != null)
                this.ClanUpdateEvent(EventArgs.Empty);
        }

        /// <summary>
        /// The clan chat whose member events the profile listens to (null until it starts).
        /// </summary>
        GameClanChatComponent CmpClanChat;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartListenClanChatForMemberEvents(GameClanChatComponent chatCmp)
        {
            CmpClanChat = chatCmp;
            CmpClanChat.ChatMessageReceived += SendClanEventNotification;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopListenClanChatForMemberEvents(GameClanChatComponent chatCmp)
        {
            chatCmp.ChatMessageReceived -= SendClanEventNotification;
        }

        // CLAN CONTRIBUTION
        //-------------------
        DateTime lastClanContributionReset;
        [SyncReliable][TemplateIgnoreAttribute]
        private DateTime LastClanContributionReset { get { return lastClanContributionReset; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                int diff = (value - GameApplication.Instance.ServerTime).Days;
                if (diff > 7 || diff < -7 || ClanContributionAmount > 0)
                {
                    ClanContributionAmount = 0;
                }
                lastClanContributionReset = value;
            }
        }

        DateTime lastClanContributionUpdate;
        [SyncReliable][TemplateIgnoreAttribute]
        private DateTime LastClanContributionUpdate { get { return lastClanContributionUpdate; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                int diff = (value - GameApplication.Instance.ServerTime).Days;
                if (diff > 7 || diff < -7)
                {
                    ClanContributionAmount = 0;
                }
                lastClanContributionUpdate = value;
            }
        }

        int clanContributionAmount;
        [SyncReliable][TemplateIgnoreAttribute]
        public int ClanContributionAmount { get { return clanContributionAmount; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                ClanContributionReward crs = GameComponentEx.GetValueFromTable<ClanContributionReward>(GameTable.CLAN_CONTRIBUTION_REWARD, "ID", CmpClanComp.ClanContributionState);
                if (crs != null && value >= crs.Amount && CmpClanComp.CmpUI != null)
                {
                    // CONTRIBUTION REACHED: STATE

                    CmpClanComp.CmpUI.UpdateContributionProgressBar();

                    // FETCH NEXT STATE
                    CmpClanComp.SendClanContributionState();
                }
                clanContributionAmount = value;
            }
        }

        [SyncReliable][TemplateIgnoreAttribute]
        public int ClanContributiontoAdd { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                ClanContributionAmount += value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckClanContribution()
        {
            if (LastClanContributionReset == static_default_DateTime)
            {
                LastClanContributionReset = DateTime.Now;
            }

            if (LastClanContributionUpdate == static_default_DateTime)
            {
                LastClanContributionUpdate = DateTime.Now;
            }

            int diff = (DateTime.Now - LastClanContributionReset).Days;
            if (diff > 7 || diff < -7)
            {
                LastClanContributionReset = DateTime.Now;
                ClanContributionAmount = 0;
            }

            diff = (DateTime.Now - LastClanContributionUpdate).Days;
            if (diff > 7 || diff < -7)
            {
                ClanContributionAmount = 0;
            }
        }

        /// <summary>
        /// The clan component of the profile's session (null while none runs).
        /// </summary>
        GameClanComponent CmpClanRegistered
        {
            get
            {
                GameClanComponent comp;
                GameClanComponent.GetClanComponent(out comp, Session);
                return comp;
            }
        }

        /// <summary>
        /// The clan reward screen's model (the game definition's ClanRewardComponent).
        /// </summary>
        ClanRewardComponent CmpClanComp
        {
            get { return GameApplication.Instance.GameDefinition.GetComponent<ClanRewardComponent>(true); }
        }

        /// <summary>
        /// The clan contribution state the player reached last (the reward type of the last clan
        /// join/creation reward sent), null before any.
        /// </summary>
        [TemplateIgnoreAttribute]
        public string ClanContributionState { get; set; }

        /// <summary>
        /// True while a clan reward waits to be collected (the clan menu shows its indicator).
        /// </summary>
        [TemplateIgnoreAttribute]
        public bool HasClanRewardIndicator { get; private set; }

        /// <summary>
        /// A clan reward waits: the indicator goes on and the clan listeners (ClanUpdateEvent) are told.
        /// </summary>
        private void SetClanRewardIndicator()
        {
            HasClanRewardIndicator = true;
            ClanUpdateEvent?.Invoke(EventArgs.Empty);
        }

        /// <summary>
        /// No clan reward waits any more: the indicator goes off and the clan listeners are told.
        /// </summary>
        private void RemoveClanRewardIndicator()
        {
            HasClanRewardIndicator = false;
            ClanUpdateEvent?.Invoke(EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddClanContribution(int amount)
        {
            // NULL REFERENCE EXCEPTION PATCH
            if (!((Func<bool>)(() =>
            {
                return CmpClanRegistered != null && CmpClanRegistered.Clan != null && CmpClanChat != null && CmpClanChat.RoomState == ChatRoomState.Listening;
            }))())
            {
                ClanContributiontoAdd = amount;
            }
        }

        [SyncReliable][TemplateIgnoreAttribute]
        public List<ClanGiftData> ClanGiftReward { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                value = value.FindAll(cgift => cgift.GiftDateReceived != default(DateTime));
                if (value.Count > 0)
                {
                    CmpClanComp.ResetTable(GameTable.CLAN_GIFT, "SentDate");
                    foreach (ClanGiftData gift in value)
                    {
                        CmpClanComp.TableAddRow(GameTable.CLAN_GIFT, gift.GiftRewardData.Id, gift.GiftDateReceived.ToString(), gift.GiftRewardData.Amount.ToString(), gift.type == ClanGiftData.GiftType.METACURRENCY ? "1" : "0");
                    }

                    SetClanRewardIndicator();
                    // CLAN CONTRIBUTION CLAIM GIFT STATE TO AVOID ILLEGAL TIME CHEAT
                    CmpClanComp.SendClanClaimGiftState();
                }

                else
                {
                    RemoveClanRewardIndicator();
                    CmpClanComp.ResetTable(GameTable.CLAN_GIFT);
                }
            }
        }

        DateTime lastSentGift;
        [SyncReliable][TemplateIgnoreAttribute]
        public DateTime LastSentGift { get { return lastSentGift; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                bool isPreviousSendDateToday = value.Day == System.DateTime.Now.Day && value.Month == System.DateTime.Now.Month && value.Year == System.DateTime.Now.Year;
                bool isDateUpdated = LastSentGift != value;

                if (!isPreviousSendDateToday || isDateUpdated)
                {
                    this.APICustomizedEvent.GameGiftSend();
                    CmpClanComp.ResetTableNoSave(GameTable.CLAN_GIFT_RECEIBED);
                }
                lastSentGift = value;
            }
        }

        [SyncReliable][TemplateIgnoreAttribute]
        public bool AlreadyReceveidGuildCreateJoinReward { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (value != false)
                {
                    CmpClanComp.ListLevelRewards.Remove("-2");
                }

                int count = 0;
                foreach (LevelRewardData lvl in CmpClanComp.ListLevelRewards)
                {
                    if (lvl.Level < 0)
                    {
                        count++;
                    }
                }

                if (count > 0)
                {
                    SetClanRewardIndicator();
                }

                else
                {
                    RemoveClanRewardIndicator();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearExpiredClanGiftReward()
        {
            List<LevelRewardData> lvlsToRemove = CmpClanComp.ListLevelRewards.FindAll(a => a.Level > 0).FindAll(lvl => (DateTime.Now > lvl.sentTime.AddDays(CmpClanComp.RwdClanGift.lifeTimeH / 24))); //checks if expired
            foreach (LevelRewardData lvl in CmpClanComp.ListLevelRewards)
            {
                if (lvl.Level > 0 && CmpClanComp.LifeTimeExpired(lvl.sentTime))
                {
                    int size = 0;
                    int i = 0;
                    size = CmpClanComp.ClanRewardTable.Length;
                    for (i = 0; i < size; i++)
                    {
                        if (CmpClanComp.ClanRewardTableID[i] == lvl.Id)
                        {
                            break;
                        }
                    }

                    if (i < size)
                    {
                        if (lvlsToRemove == null)
                        {
                            lvlsToRemove = new List<LevelRewardData>();
                        }

                        lvlsToRemove.Add(lvl);
                    }
                }
            }

            if (lvlsToRemove != null)
            {
                foreach (LevelRewardData lvlData in lvlsToRemove)
                {
                    CmpClanComp.ListLevelRewards.Remove(lvlData.Level);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddClanGiftReward(LevelRewardData reward, DateTime sentDate)
        {
            if (reward == null)
            {
                return;
            }

            if (sentDate == static_default_DateTime)
            {
                sentDate = DateTime.Now;
            }

            if (reward.Level < 0)
            {
                reward.sentTime = sentDate;
                CmpClanComp.ListLevelRewards.Set(reward.Level, reward);

                SetClanRewardIndicator();
                AlreadyReceveidGuildCreateJoinReward = true;

                _ = SaveAsync(CancellationToken.None);
            }

            else
            {
                // CHECKS IF FIRST CLAN GIFT OF THE DAY
                bool newDay = (sentDate.Day != LastSentGift.Day || sentDate.Month != LastSentGift.Month || sentDate.Year != LastSentGift.Year);
                if (newDay)
                {
                    LastSentGift = sentDate;
                }

                // CREATE CLAN GIFT SKILL TABLE
                int idx = CmpClanComp.ListLevelRewards.Count;
                string rewardLvl = idx.ToString();
                CmpClanComp.ListLevelRewards.Set(rewardLvl, reward);

                // UNDATE UI
                string descIcon = GameComponentEx.GetValueFromTable<string>(GameTable.MAP_REWARD_TYPE, "ASSET_NAME", reward.type);
                CmpClanComp.LoadTableRewards(rewardLvl, reward.performance, reward.type, sentDate.ToString(), descIcon);
                SetClanRewardIndicator();

                // SOMETIMES THE SERVER TAKES TIME SAVING THE INFORMATION IN PLAYER PROFILE
                if (LastSentGift != static_default_DateTime)
                {
                    // SAVES INFORMATION ON TABLE
                    CmpClanComp.SaveTableNetWork();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CollectClanGiftReward(Action<UserInterfaceRequestResponse> callback)
        {
            GameStateStack.StartTask(this, () =>
            {
                LevelRewardData reward = null;
                foreach (LevelRewardData lvl in CmpClanComp.ListLevelRewards)
                {
                    if (lvl.Level < 0)
                    {
                        reward = lvl;
                        break;
                    }
                }

                if (reward != null)
                {
                    CmpClanComp.CurrentClanRewardLvl = reward;
                    CmpClanComp.ListLevelRewards.Remove(reward.Level);
                    if (reward.Level == -2)
                    {
                        GameApplication.Instance.GameDefinition.GetComponent<ScreenChange>(true).GoToScreen(Screen.HUD);
                        AlreadyReceveidGuildCreateJoinReward = true;
                        SendJoinCreateGuildReward(CmpClanComp.CurrentClanRewardLvl);
                    }

                    else
                    {
                        GameApplication.Instance.GameDefinition.GetComponent<ScreenChange>(true).GoToScreen(Screen.CLAN);
                        SendClanGiftReward(CmpClanComp.CurrentClanRewardLvl);
                    }

                    var result = new UserInterfaceRequestResponse();
                    result.message = string.IsNullOrEmpty(reward.performance) ? "1" : (GameComponentEx.GetValueFromTable<int>(GameTable.HERO, "ID", reward.performance, Mapping.HERO_RARITY_LEVEL_30STAR) + 1).ToString();
                    if (callback != null)
                    {
                        callback(result);
                    }
                }

                else
                {
                    ClanRewardTableInc.LoadTable();
                    Dictionary<string, List<string>>.KeyCollection keys = CmpClanComp.ClanRewardTableID.Keys;
                    Dictionary<string, List<string>>.KeyCollection.Enumerator itr = keys.GetEnumerator();
                    CmpClanComp.NumCollectableRewards = 0;
                    while (itr.MoveNext())
                    {
                        string procID = itr.Current;
                        reward = CmpClanComp.GetLevelRewardFromSkillID(procID);
                        if (reward != null)
                        {
                            foreach (string rewardID in CmpClanComp.ClanRewardTableID[procID])
                            {
                                if (!CmpClanComp.ClanRewardsSent.Contains(rewardID))
                                {
                                    // CHECKS IF ALL HERO / SKILL LEVELS COMPLY WITH THE RANGE
                                    if (GameComponentEx.CheckInequalitiesString(CmpClanComp.SelectedHeroLevel.ToString() + ">=" + GameComponentEx.GetValueFromTable<string>(GameTable.CLAN_REWARD, "ID", rewardID, Mapping.AWARD_REQUIREMENT_TYPE_HEROES_LEVELS)) && GameComponentEx.CheckInequalitiesString(CmpClanComp.SelectedSkillLevel.ToString() + ">=" + GameComponentEx.GetValueFromTable<string>(GameTable.CLAN_REWARD, "ID", rewardID, Mapping.AWARD_REQUIREMENT_TYPE_ABILITY_LEVELS)))
                                    {
                                        CmpClanComp.ListCollectableRewardsID[CmpClanComp.NumCollectableRewards] = rewardID;
                                        CmpClanComp.ListCollectableRewards[CmpClanComp.NumCollectableRewards] = reward;
                                        CmpClanComp.NumCollectableRewards++;
                                    }
                                }
                            }
                        }
                    }

                    if (CmpClanComp.NumCollectableRewards > 0)
                    {
                        GameApplication.Instance.GameDefinition.GetComponent<ScreenChange>(true).GoToScreen(Screen.CLAN);
                        CmpClanComp.ListLevelRewards.Set("-3", null);
                        AlreadyReceveidGuildCreateJoinReward = true;

                        var result = new UserInterfaceRequestResponse();
                        if (callback != null)
                        {
                            callback(result);
                        }
                    }

                    else
                    {
                        if (callback != null)
                        {
                            callback(null);
                        }
                    }
                }
            }, () =>
            {
                if (CmpClanComp.CurrentClanRewardLvl != null)
                {
                    GameStateStack.StartComponentTask(this, GameState.USER_CLANGIFTREWARD, new CollectClanRewardData(CmpClanComp.CurrentClanRewardLvl), this);
                }

                else if (CmpClanComp.NumCollectableRewards > 0)
                {
                    GameStateStack.StartComponentTask(CmpClanComp, GameState.CLAN_COLLECT_REWARDS, new CollectClanRewardData(CmpClanComp.ListCollectableRewardsID, CmpClanComp.ListCollectableRewards, CmpClanComp.NumCollectableRewards), this);
                }
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendClanGiftReward(LevelRewardData reward)
        {
            bool existsReward = false;
            foreach (string dateStr in CmpClanComp.IdFromFrame.Keys)
            {
                if (CmpClanComp.IdFromFrame[dateStr] == reward.Id)
                {
                    existsReward = true;
                    break;
                }
            }

            if (!existsReward)
            {
                CmpClanComp.IdFromFrame[reward.sentTime.ToString()] = reward.Id;
            }

            bool isPreviousSendDateToday = LastSentGift.Day == System.DateTime.Now.Day && LastSentGift.Month == System.DateTime.Now.Month && LastSentGift.Year == System.DateTime.Now.Year;
            if (isPreviousSendDateToday && !existsReward)
            {
                CmpClanComp.SendClanClaimGiftState();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendJoinCreateGuildReward(LevelRewardData reward)
        {
            string stateType = reward.Level == -2 ? "CLAN_REWARD_TYPE_CLAN_JOIN" : "CLAN_REWARD_TYPE_CLAN_CREATION";
            string[] args = { "EXTERNAL", stateType };
            this.ClanContributionState = stateType;
            this.APICustomizedEvent.ClanContributionState(args);
        }
        [TemplateIgnoreAttribute(true)]
        public List<string> ClanRewardsSent { 
            get { return clanRewardsSent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                CheckResetClanRewards();
                for (int i = 0; i < value.Count; i++)
                {
                    if (!clanRewardsSent.Contains(value[i]))
                    {
                        clanRewardsSent.Add(value[i]);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckResetClanRewards()
        {
            if (GameState.USER_CLANGIFTREWARD == 0)
            {
                int size = clanRewardsSent.Count;
                for (int i = 0; i < size; i++)
                {
                    clanRewardsSent.RemoveAt(0);
                }

                // INIT CLAN CONTRIBUTION
                CheckClanContribution();
            }
        }
        #endregion
        #region ANTROPOLOGY
		DateTime lastTimeReturningUserStarted;
		public DateTime LastTimeReturningUserStarted{ get { return lastTimeReturningUserStarted; }set{ lastTimeReturningUserStarted = value; }}
		
		public int NbTimeReturning{set{}}
		#endregion
		/// <summary>
		/// The game's customized analytics events of the profile (the DeltaDNA stand-in's events
		/// named as the calls).
		/// </summary>
		public CustomizedEvents APICustomizedEvent { get; } = new CustomizedEvents();

		public class CustomizedEvents
		{
			/// <summary>
			/// The player sent the day's clan gift.
			/// </summary>
			public void GameGiftSend()
			{
				Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent("GameGiftSend", new Dictionary<string, object>());
			}

			/// <summary>
			/// The player's clan contribution state changed (its source and state).
			/// </summary>
			public void ClanContributionState(string[] args)
			{
				Ixtarex.DeltaDNA.DeltaDNASdk.SendEvent("ClanContributionState", new Dictionary<string, object> { { "args", string.Join(",", args ?? new string[0]) } });
			}
		}

		#region DAILY_LOGIN
		/// <summary>
		/// The CRM's game parameters of the player (the game definition's CRM), null before the CRM
		/// has data.
		/// </summary>
		JObject CrmGameParameters
		{
			get
			{
				CRMComponent crm = GameApplication.Instance.GameDefinition.GetComponent<CRMComponent>(true);
				return crm != null && crm.CrmConfig != null ? crm.CrmConfig.RawGameParameters : null;
			}
		}

		/// <summary>
		/// The data tables the CRM sends in its game parameters, by table id.
		/// </summary>
		Dictionary<string, CrmTable> CrmTables
		{
			get { return CrmTable.AllFrom(CrmGameParameters); }
		}

		/// <summary>
		/// The CRM's text for the key (a game parameter), else the default.
		/// </summary>
		string CrmPatchString(string key, string defaultValue)
		{
			JObject parameters = CrmGameParameters;
			JValue value = parameters != null ? parameters[key] as JValue : null;
			return value != null && value.Value != null ? value.ToString(System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
		}

		Dictionary<string, DailyLoginInfos> dailyLogin = new Dictionary<string, DailyLoginInfos>();
        [SyncReliable][TemplateIgnoreAttribute]
		public Dictionary<string, DailyLoginInfos> DailyLogin{
			get { return dailyLogin; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
				dailyLogin = value;
				if (value != null && value.Count == 0 && State == StateType.New)
				{
					InitNewUserCalendar();
					CheckNewUserCalendar();
				}
			}
		}
		
		DateTime lastLoginForCalendar;

		[SyncReliable][TemplateIgnoreAttribute(true)]
		public DateTime LastLoginForCalendar{
			get { return lastLoginForCalendar; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{
				lastLoginForCalendar = value;
				InitDailyLogin(value);
				
				#if MODULE_CRM
				Crm.Refreshed += CrmRefreshedCalendar;
				
				if(Crm.IsWaitingForServerResponse == false)
					Crm.RequestRefresh();
				
				#else
				InitDailyLoginAdsReplacement();
				
				#endif
			}
		}
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CrmRefreshedCalendar(object sender, UserComponentBase e)
		{
			#if MODULE_CRM
			if (e.Tree == "CALENDAR")
			{
				Crm.Refreshed -= CrmRefreshedCalendar;
				
				InitNewUserCalendar();
				CheckNewUserCalendar();
			}
			#endif
		}
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CrmInitializedCalendar(object sender, EventArgs e)
		{
			#if MODULE_CRM
			Crm.Refreshed -= CrmRefreshedCalendar;
			Crm.Initialized -= CrmInitializedCalendar;
			#endif
			
			CrmRefreshedCalendar(null, null);
		}
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitDailyLogin(DateTime lastLogin)
		{
			if (DailyLoginRewardComponent.I != null && lastLogin != null)
			{
                this.Log.Info($"Daily Login | InitDailyLogin | lastlogin is 1, state is {State}");
                
                if (IsValidDate(lastLogin))
				{
                    this.Log.Info($"Daily Login | InitDailyLogin | lastlogin is 2");
                    
                    DateUtil.CalendarDay oldDate = DateUtil.CalendarDay.GetCalendarDayFromDateTime(GameApplication.Instance.ServerTime.ToLocalTime());
					DateUtil.CalendarDay lastCalendarDay = DateUtil.CalendarDay.GetCalendarDayFromDateTime(lastLogin.ToLocalTime());
					
					//Fix for daily login leap day issue caused by Deltadna change for UTC+2 timezone
					if (lastLogin.ToLocalTime().Date.Month == 2 && lastLogin.ToLocalTime().Date.Day == 29 && lastLogin.ToLocalTime().DayOfWeek == DayOfWeek.Monday)
					{
						lastLogin = lastLogin.AddDays(-1);
					}
					
					lastCalendarDay = DateUtil.CalendarDay.GetCalendarDayFromDateTime(lastLogin.ToLocalTime());
					
					if (oldDate != null)
					{
						List<DailyLoginRewardComponent.DailyDayReward> mCurrentDayRewards;
						int currentDay;
						int totalCycles;
						this.DailyLogin.ForEach(delegate(KeyValuePair<string, DailyLoginInfos> pair)
						{
							if (CrmStandardData != null) 
                            {
                                this.Log.Info($"Daily Login | InitDailyLogin | lastlogin is 3");
                                string calendarID = DailyLoginRewardComponent.CalendarId(pair.Value.id, null);
                                DailyLoginRewardComponent.CrmTable ct;
								if (DailyLoginRewardComponent.I.CrmTables.TryGetValue(calendarID, out ct)) 
                                {
                                    this.Log.Info($"Daily Login | InitDailyLogin | lastlogin is 4");
                                    DateUtil.CalendarDay startDate = DateUtil.CalendarDay.GetCalendarDayFromDateTime(pair.Value.startDate.ToLocalTime());
									
									int startRewardDayIndex = ct.loginRewards.Exists(h => h.group == "0") ? 1 : 0;
									DailyLoginRewardComponent.CalendarReward calendarReward = DailyLoginRewardComponent.I.GetSpecificCalendarReward(oldDate, calendarID, startRewardDayIndex);
									
									if (startDate != null && calendarReward != null)
									{
                                        this.Log.Info($"Daily Login | InitDailyLogin | lastlogin is 5");
                                        mCurrentDayRewards = DailyLoginRewardComponent.I.GetRewards_New(oldDate, startDate, calendarReward, out currentDay, out totalCycles);
										this.DailyLogin[pair.Key].currentDayRewardList = mCurrentDayRewards;
                                        this.Log.Info($"Daily Login | InitDailyLogin | Checking login on {calendarID}, currentDay is {currentDay}, totalCycles is {totalCycles}, rewards is");
										try
										{
											this.Log.Info(Newtonsoft.Json.JsonConvert.SerializeObject(mCurrentDayRewards));
										}
										catch(Exception ex)
										{
											this.Log.Error("Log error", exception: ex);
										}
										
										for (int i = 0; i < mCurrentDayRewards.Count; ++i)
										{
											DailyLoginRewardComponent.DailyDayReward currentDayReward = mCurrentDayRewards[i];
											if (currentDayReward != null && !string.IsNullOrEmpty(currentDayReward.claimState) && lastCalendarDay != null)
											{
                                                this.Log.Info($"Daily Login | InitDailyLogin | lastlogin is 6");
                                                if (oldDate != lastCalendarDay)
												{
                                                    this.Log.Info($"Daily Login | InitDailyLogin | lastlogin is 7");
                                                    this.DailyLogin[pair.Key].currentDayRewardList[i].claimState = DailyLoginStatus.Waiting;
													SendReward(calendarReward, currentDay, totalCycles);
													
                                                    this.Log.Info("Daily Login update item status: " + mCurrentDayRewards[i].claimState + " should reward: " + calendarReward.TitleID);
                                                    this.DailyLogin[pair.Key].lastLogin = DateTime.Now;
                                                    Set("DailyLogin", this.DailyLogin);
                                                    _ = SaveAsync(CancellationToken.None);
                                                }
                                                else
												{
                                                    this.Log.Info($"Daily Login | InitDailyLogin | lastlogin is 8");
                                                    //only change state when last day is claimed or login next day
                                                    this.DailyLogin[pair.Key].currentDayRewardList[i].claimState = DailyLoginStatus.Claimed;
												}
												
												if (lastCalendarDay != oldDate && i == 0)
												{
                                                    this.Log.Info($"Daily Login | InitDailyLogin | lastlogin is 9");
                                                    EventDelegateManager.Instance.OnNewDayRefreshCalendarDaily(DailyLoginRewardComponent.CalendarId(pair.Value.id, null), ct.loginRewards.Exists(h => h.group == "0"));
                                                }
											}
										}
									}
								}
							}
						});
					}
				}
			}
		}
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitNewUserCalendar()
		{
			if(this.DailyLogin.Count == 0)
			{
                this.Log.Info("Daily Login | InitNewUserCalendar | count is 0");
				if (CrmStandardData != null) 
                {
                    this.Log.Info("Daily Login | InitNewUserCalendar | Crm Is Inited");
					CrmTable table;
                    string tableId = CrmPatchString("DATA.CALENDAR", "CALENDAR");
					if (CrmTables.TryGetValue(tableId, out table)) 
                    {
                        this.Log.Info("Daily Login | InitNewUserCalendar | tableId is " + tableId);
						foreach (KeyValuePair<string, CrmRow> pair in table.rows) 
                        {
							Dictionary<string, string> cell;
							pair.Value.cells.TryGetValue("CALENDAR_START_TIME", out cell);
                            this.Log.Info($"Daily Login | InitNewUserCalendar | start time is {DateTime.Parse(cell["Value"], System.Globalization.CultureInfo.InvariantCulture)}, current time is {this.LastTimeReturningUserStarted}");
                            if (DateTime.Parse(cell["Value"], System.Globalization.CultureInfo.InvariantCulture) > this.LastTimeReturningUserStarted)
							{
								AddSpecificCalendar(pair.Key, "DEFAULT", DateTime.Parse(cell["Value"], System.Globalization.CultureInfo.InvariantCulture));
                                this.Log.Info($"Daily Login | InitNewUserCalendar | Adding calendar {pair.Key}");
							}
						}
					}
					#if MODULE_CRM
					Crm.Initialized -= CrmInitializedCalendar;
					#endif
				}
			}
		}
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckNewUserCalendar()
		{
			if (CrmStandardData != null) 
            {
                this.Log.Info("Daily Login | CheckNewUserCalendar | Crm Is Inited");
                CrmTable table;
				string tableId = CrmPatchString("DATA.CALENDAR", "CALENDAR");
				
				if (CrmTables.TryGetValue(tableId, out table)) 
                {
                    this.Log.Info("Daily Login | CheckNewUserCalendar | tableId is " + tableId);
					foreach (KeyValuePair<string, CrmRow> pair in table.rows) 
                    {
                        this.Log.Info($"Daily Login | CheckNewUserCalendar | Looping trough calendar row {pair.Key}");
                        Dictionary<string, string> cell;
						string calendarID = DailyLoginRewardComponent.CalendarId(pair.Key, null);

                        this.Log.Info($"Daily Login | CheckNewUserCalendar | calendarID is {calendarID}");

                        if (DailyLoginRewardComponent.I.CrmTables.ContainsKey(calendarID))
						{
                            this.Log.Info($"Daily Login | CheckNewUserCalendar | DailyLoginComponent contains {calendarID}");
                            if (pair.Value.cells.TryGetValue("VISIBILITY", out cell) && cell["Value"] == "TRUE"
							&& this.DailyLogin.ContainsKey(pair.Key))
							{
								pair.Value.cells.TryGetValue("AUTO_CLAIM", out cell);
								this.DailyLogin[pair.Key].autoClaim = (cell["Value"] == "TRUE");
								
								pair.Value.cells.TryGetValue("CALENDAR_START_TIME", out cell);
								this.DailyLogin[pair.Key].startDate = DateTime.Parse(cell["Value"], System.Globalization.CultureInfo.InvariantCulture);
							}
                        }
                        else
						{
                            this.Log.Info($"Daily Login | CheckNewUserCalendar | Couldnt find calendar ID {calendarID} on DailyLoginComponent");
						}
					}
				}
			}
		}
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddSpecificCalendar(string id, string calendarID, DateTime startDate)
		{
			if(this.DailyLogin.Count == 0)
			{
                this.Log.Info("Daily Login | AddSpecificCalendar | count is 0");
                DailyLoginInfos info = new DailyLoginInfos();
				if (CrmStandardData != null) 
                {
                    this.Log.Info("Daily Login | AddSpecificCalendar | Crm Is Inited");
					CrmTable table;
					if (CrmTables.TryGetValue(calendarID, out table)) 
                    {
                        this.Log.Info("Daily Login | AddSpecificCalendar | Calendar exists in CrmTables");
						CrmRow row;
						if(table.rows.TryGetValue(id, out row))
						{
                            this.Log.Info("Daily Login | AddSpecificCalendar | Found calendar row " + id);
							CalendarModel info_new = table.GetContent<CalendarModel>(row);
							if (info_new != null && info_new.visibility == VisibilityType.TRUE)
							{
								{
                                    this.Log.Info("Daily Login | AddSpecificCalendar | Calendar is visible");
                                    info.id = id;
									info.visibility = VisibilityType.TRUE;
									info.autoClaim = (info_new.autoClaim == AutoClaimType.TRUE);
									info.startDate = info_new.calendarStartTime;

									this.DailyLogin[id] = info;

                                    Set("DailyLogin", this.DailyLogin);
									_ = SaveAsync(CancellationToken.None);
									
									GameTable.Table currentProgressTable = GameApplication.Instance.GameDefinition.GetComponent<GameTable>(true).GetTable(GameTable.CALENDAR_CURRENT_DAY);
									currentProgressTable.AddRow(id, startDate.ToString(), DateTime.Now.AddDays(1).ToString(), "0", "0");
								}
							}
						}
					}
					Crm.Initialized -= CrmInitializedCalendar;
				}
			}
		}
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendReward(DailyLoginRewardComponent.CalendarReward calendarReward, int currentDay, int finalDay)
		{
			if (calendarReward != null)
			{
				switch (calendarReward.category)
				{
					case RewardCategory.HERO:
						int nbHero = 1;
						
						for (int i=0; i<nbHero; i++)
						{
							if(GameComponentEx.IsValidHeroPerformance(calendarReward.performance))
								GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward(calendarReward.performance);
							else
								GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward(DataLoaderModel.GetNewHeroRewardData(calendarReward.type));
							
							if (calendarReward.description)
							{
								object[] param = { calendarReward.description.target as HeroDescription };
								Dictionary<string, object> customData = new Dictionary<string, object>() {
									{"currentDay", currentDay},
									{"finalDay", finalDay},
									{"specialparam", calendarReward.specialParam},
									{"statetype", calendarReward.stateType},
									{"performance", calendarReward.performance}
								};
								EventDelegateManager.Instance.OnCalendarReward(param, customData);
							}
						
							GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).OpenRewardScreen("new_hero_got");
						}
					break;
					
					case RewardCategory.REWARD:
						GameComponentEx.TriggerRewardState(
							null,
							calendarReward.type,
							calendarReward.value,
							parameters => {
								if (calendarReward.description)
								{
									object[] param = { calendarReward.description.target as HeroDescription };
									Dictionary<string, object> customData = new Dictionary<string, object>() {
										{"currentDay", currentDay},
										{"finalDay", finalDay},
										{"specialparam", calendarReward.specialParam},
										{"statetype", calendarReward.stateType},
										{"performance", calendarReward.performance}
									};
									EventDelegateManager.Instance.OnCalendarReward(param, customData);
								}
							},
							"1",
							calendarReward.realValue);
						break;
					
					case RewardCategory.HERO_LIMITED_TIME:
						if (calendarReward.description)
						{
							object[] param = { calendarReward.description.target as HeroDescription };
							Dictionary<string, object> customData = new Dictionary<string, object>() {
								{"currentDay", currentDay},
								{"finalDay", finalDay},
								{"specialparam", calendarReward.specialParam},
								{"statetype", calendarReward.stateType},
								{"performance", calendarReward.performance}
							};
							EventDelegateManager.Instance.OnCalendarReward(param, customData);
						}
						
						GameApplication.Instance.GameDefinition.GetComponent<ScreenChange>(true).ContainerScreenChange(Screen.MENU_TOURNAMENT, "THIRD_LAYER", Screen.TOURNAMENT_SUMMONING);
					break;
				}
			}
		}
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("DailyLogin")]
		public static void DL_ResetCheck()
		{
			foreach (KeyValuePair<string, DailyLoginInfos> pair in PlayerProfileComponent.Instance.DailyLogin)
			{
				pair.Value.lastLogin = DateTime.Now.AddDays(-1);
			}
			PlayerProfileComponent.Instance.InitDailyLogin(DateTime.Now.AddDays(-1));
		}
		
		//reset new user calendar
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("DailyLogin")]
		public static void DL_ResetCalendars()
		{
			PlayerProfileComponent.Instance.DailyLogin.Clear();
			GameApplication.Instance.GameDefinition.GetComponent<GameTable>(true).GetTable(GameTable.CALENDAR_CURRENT_DAY).Clear();
		}
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("DailyLogin")]
		public static void DL_GetNextDayRewards()
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Calendar")]
        public static void ForceNextDay()
        {
            EventDelegateManager.Instance.ForceCalendarModify(DailyLoginRewardComponent.I.CalendarId(), false);
            PlayerProfileComponent.Instance.DailyLogin.ForEach(delegate (KeyValuePair<string, DailyLoginInfos> pair)
            {
                pair.Value.lastLogin = DateTime.Now.AddDays(-1);
            });
            PlayerProfileComponent.Instance.InitDailyLogin(DateTime.Now.AddDays(-1));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Calendar")]
        public static void ApplyNextDay()
        {
            ForceNextDay();
            PlayerProfileComponent.Instance.DailyLogin.ForEach(delegate (KeyValuePair<string, DailyLoginInfos> pair)
            {
                pair.Value.lastLogin = DateTime.Now;
            });
            EventDelegateManager.Instance.ForceCalendarModify(DailyLoginRewardComponent.I.CalendarId(), true);
            PlayerProfileComponent.Instance.InitDailyLogin(DateTime.Now);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Calendar")]
		public static void ForceAddIndex([DebugMethodParam("AddPlayerLevelsChoices")] int index)
		{
			EventDelegateManager.Instance.ForceCalendarModify(DailyLoginRewardComponent.I.CalendarId(), true, index);
			PlayerProfileComponent.Instance.InitDailyLogin(DateTime.Now);
		}
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Calendar")]
		public static void ForceReset()
		{
			EventDelegateManager.Instance.ForceCalendarModify(DailyLoginRewardComponent.I.CalendarId(), false);
			PlayerProfileComponent.Instance.DailyLogin.ForEach(delegate(KeyValuePair<string, DailyLoginInfos> pair)
			{
				pair.Value.visibility = VisibilityType.FALSE;
			});
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Calendar")]
		public static void ForceReturningUser()
		{
			EventDelegateManager.Instance.ForceCalendarModify(DailyLoginRewardComponent.I.CalendarId(), false);
			PlayerProfileComponent.Instance.DailyLogin.ForEach(delegate(KeyValuePair<string, DailyLoginInfos> pair)
			{
				pair.Value.startDate = new DateTime(1999);
			});

			PlayerProfileComponent.Instance.DailyLogin.Clear();
			GameApplication.Instance.GameDefinition.GetComponent<GameTable>(true).GetTable(GameTable.CALENDAR_CURRENT_DAY).Clear();
			PlayerProfileComponent.Instance.NextDay_ReturningUser = new DateTime(1999);
			PlayerProfileComponent.Instance.NbTimeReturning = 0;
			PlayerProfileComponent.Instance.LastTimeReturningUserStarted = new DateTime(1999);

            PlayerProfileComponent.Instance.Set("DailyLogin", PlayerProfileComponent.Instance.DailyLogin);
			_ = PlayerProfileComponent.Instance.SaveAsync(CancellationToken.None);
		}
		#endregion
		#region FUSIONS
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartFusion(string fusionId, List<int> materialUniqueIds, Action<FusionUserInterfaceRequestResponse> callback = null)
        {
            GameApplication.Instance.GameDefinition.GetComponent<FusionComponent>(true).FusionRequest(this, fusionId, materialUniqueIds, callback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugGiveFusionMaterials(string fusionId, Action<DebugGiveFusionMaterialsResponse> callback = null)
        {
            GameApplication.Instance.GameDefinition.GetComponent<FusionComponent>(true).DebugGiveFusionMaterials(this, fusionId, callback);
        }

        /// <summary>
        /// The fusion's material heroes (by unique id) leave the player's collection; the callback
        /// gets Success, told that the profile's data changed (ServerOutdated: the fusion syncs and
        /// retries before it collects), or Failure with nothing removed when one of them is not the
        /// player's (or is named twice).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoldenCatsStarOwnedRemove(Guid transactionId, int[] heroUniqueIds, Action<UserInterfaceRequestResponse> callback)
        {
            var response = new UserInterfaceRequestResponse();
            List<HeroDef> materials = heroUniqueIds.Select(uid => Heroes?.Find(hero => hero.UniqueID == uid)).ToList();
            if (materials.Contains(null) || materials.Distinct().Count() != materials.Count)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                response.ErrorMessage = "Fusion materials not owned (" + transactionId + ")";
            }
            else
            {
                foreach (HeroDef hero in materials)
                    Heroes.Remove(hero);
                response.ServerOutdated = true;
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// The fusion's outcome once its materials are taken: its cost is paid and its hero rewards
        /// are given; the first of them is returned (null when the recipe is unknown). A recipe
        /// that lists no rewards makes its own hero (HeroId), returned as its reward.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HeroReward CollectFusionRequest(string fusionId, string removalMessage)
        {
            FusionCombinationData recipe = GameApplication.Instance.GameDefinition.GetComponent<FusionComponent>(true).FusionRecipes?.Find(r => r.FusionId == fusionId);
            if (recipe == null)
            {
                Ixtarex.Log.Error("CollectFusionRequest: no fusion " + fusionId + " " + removalMessage, "PlayerProfileComponent");
                return null;
            }
            if (!string.IsNullOrEmpty(recipe.CurrencyId))
                AddCurrency(recipe.CurrencyId, -recipe.CostAmount, Game.Tracking.IncomeSource.Shop);
            if (recipe.HeroRewards == null)
                return AddHeroById(recipe.HeroId) == null ? null : new HeroReward { Id = recipe.HeroId, Amount = 1 };
            foreach (HeroReward reward in recipe.HeroRewards)
                reward.Give(this);
            return recipe.HeroRewards.FirstOrDefault();
        }

        /// <summary>
        /// A new hero of that id, at that level, joins the player's collection (null when the
        /// champions table has no such hero).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HeroDef GiveGoldenCat(string heroId, int level)
        {
            HeroDef hero = AddHeroById(heroId);
            if (hero != null)
                hero.Level = level;
            return hero;
        }

        /// <summary>
        /// The save GuaranteeSave started last (null before any).
        /// </summary>
        System.Threading.Tasks.Task guaranteedSave;

        /// <summary>
        /// The profile is saved now; ForceRequestSync waits for this save before it loads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GuaranteeSave()
        {
            guaranteedSave = SaveAsync(CancellationToken.None);
        }

        /// <summary>
        /// The profile is loaded again from the server, once the save GuaranteeSave started is done;
        /// the callback gets Success, or Failure when the save or the load failed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void ForceRequestSync(Action<UserInterfaceRequestResponse> callback)
        {
            var response = new UserInterfaceRequestResponse();
            try
            {
                if (guaranteedSave != null)
                    await guaranteedSave;
                await LoadPropertiesAsync(CancellationToken.None);
            }
            catch (Exception e)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                response.ErrorMessage = e.Message;
            }
            callback?.Invoke(response);
        }

		#endregion
		#region ADS //for native ads
        /// <summary>
        /// When the player last got an ad's reward (Unix time in milliseconds; GameAdsComponent sets it).
        /// </summary>
        [SyncReliable][TemplateIgnoreAttribute]
        public long LastWatchedAdEpochTime { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowInterstitial(string location, Action<GameAdsComponent.AdsRequestResponse> callback = null)
        {
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).ShowInterstitial(location, callback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideAds()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPointcut(string location, CancellationToken cancellationToken)
        {
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).AddPointcut(location);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPointcuts(List<string> pointcuts, CancellationToken cancellationToken)
        {
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).AddPointcuts(pointcuts);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePointcuts(List<string> pointcuts)
        {
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).RemovePointcuts(pointcuts);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisableAdRewardMultiplier()
        {
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).DisableAdRewardMultiplier();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncreaseCappingServer(string location)
        {
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).IncreaseCappingServer(location);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateCappings(DateTime now)
        {
#if MODULE_ADS_PROXY     //for native ads
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).UpdateCappings(now);
#endif
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Ads")]
        public static void DbgResetCappings()
        {
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).DbgResetCappings();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Ads")]
        public static void DbgIsAdRewardMultiplierActive()
        {
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).DbgIsAdRewardMultiplierActive();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Ads")]
        public static void DbgDisableAdRewardMultiplier()
        {
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).DbgDisableAdRewardMultiplier();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Ads")]
        public static void DbgGetAdRewardMultiplierDisabledRemainingTime()
        {
            GameApplication.Instance.GameDefinition.GetComponent<GameAdsComponent>(true).DbgGetAdRewardMultiplierDisabledRemainingTime();
        }

        // DEPRECATED:
        public event ClearCooldownTrackingDelegate ClearCooldownTracking
        {
            add
            {   }
            remove
            {   }
        }
        public event DoubleRewardsTrackingDelegate DoubleRewardsTracking
        {
            add
            {   }
            remove
            {   }
        }
        public event ShopFreeDailyTrackingDelegate ShopFreeDailyTracking
        {
            add
            {   }
            remove
            {   }
        }
        public event RenewBlackmarketTrackingDelegate RenewBlackmarketTracking
        {
            add
            {   }
            remove
            {   }
        }
        #endregion
        #region ADS REPLACEMENT
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CrmRefreshedAdsReplacement(object sender, UserComponentBase e)
		{
#if MODULE_ADS_REPLACEMENT
			if (e.Tree == "ADS_REPLACEMENT")
			{
				Crm.Refreshed -= CrmRefreshedAdsReplacement;
				
				InitDailyLoginAdsReplacement();
			}
#endif
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CrmInitializedAdsReplacement(object sender, EventArgs e)
		{
#if MODULE_ADS_REPLACEMENT
			Crm.Refreshed -= CrmRefreshedAdsReplacement;
			Crm.Initialized -= CrmInitializedAdsReplacement;
#endif

			CrmRefreshedAdsReplacement(null, null);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitDailyLoginAdsReplacement()
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisableAdsReplacementRewardMultiplier()
        {
#if MODULE_ADS_REPLACEMENT
			IGameState gameState = ((IGameState)((GameStateStackEx)GameStateStack.Instance).UserFeatureLastState());
			
			if (gameState != null)
			{
				GameStateStack.Instance.RepeatUserTask(gameState);
			}
#endif
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AdsReplacementClearCooldown(string nameRival, int index, Action<AdsReplacementResponse> callback)
		{
			if (callback != null)
			{
				AdsReplacementResponse response = new AdsReplacementResponse();
				
#if MODULE_ADS_REPLACEMENT
                if(AdsReplace.ClearCooldown.enable)
				{
					response.preFeatureResult = "success";
					callback(response);
					
					GameStateStack.Instance.CheckNonBlockingPauseUserStack( delegate
					{
						return true;
					});
					
					object[] obj = {nameRival, index.ToString(), "true"};
                    HackMovePlayerComponentEx.MovePlayerOnMap(obj);
				}
				else
				{
#endif
					response.preFeatureResult = "market_not_available";
					callback(response);
#if MODULE_ADS_REPLACEMENT
				}
#endif
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AdsReplacementDoubleRewards(LevelData levelData, Action<AdsReplacementResponse> callback)
		{
			if (callback != null)
			{
				AdsReplacementResponse response = new AdsReplacementResponse();
				
#if MODULE_ADS_REPLACEMENT
                if(AdsReplace.DoubleRewards.enable)
				{
					response.preFeatureResult = "success";
					callback(response);
					
					object lastState = GameStateStack.Instance.UserFeatureLastState();
					if(lastState != null)
					{
						if(lastState is HUDMapComponent.AdsRewardData)
						{
							HUDMapComponent.AdsRewardData adsData = ((HUDMapComponent.AdsRewardData)lastState);
							adsData.Multiplier = AdsReplace.DoubleRewards.multiplier;
							adsData.PerfType = AdsMultiplierType.Normal;
							((IGameState)((GameStateStackEx)GameStateStack.Instance).UserFeatureLastState()).Enter(HUDMapComponentEx.enterState, adsData);
						}
					}
				}
				else
				{
#endif
					response.preFeatureResult = "market_not_available";
					callback(response);
#if MODULE_ADS_REPLACEMENT
				}
#endif
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AdsReplacementItems(string itemID, Action<AdsReplacementResponse> callback)
		{
			if (callback != null)
			{
				AdsReplacementResponse response = new AdsReplacementResponse();
#if MODULE_ADS_REPLACEMENT
				if(AdsReplace.Items.enable && AdsReplace.Items.item == itemID)
				{
					response.preFeatureResult = "success";
					callback(response);
					
					Dictionary<string, string> data = new Dictionary<string, string>();
					data[MarketComponent.PARAM_ITEM_ID] = itemID;
					data[MarketComponent.PARAM_TRANSACTION_MODE] = MarketComponent.TRANSACTION_MODE_ADS_REPLACEMENT;

                    IOnlineServiceProvider provider = GameApp.I.Game.Online.CurrentOnlineProvider;
					Ixtarex.OnlinePlatform.MarketComponent market = provider.GetMarketComponentInstance();
					if (market != null)
						market.BuyItem(data);
				}
				else
				{
#endif
					response.preFeatureResult = "market_not_available";
					callback(response);
#if MODULE_ADS_REPLACEMENT
				}
#endif
			}
		}
        #endregion
		#region AntiCheat
		[TemplateIgnoreAttribute(true)]
		public DateTime NextDay_Common{set{}}
		
		DateTime nextDay_Mystical;
		[TemplateIgnoreAttribute(true)]
		public DateTime NextDay_Mystical{ get { return nextDay_Mystical; }set{ nextDay_Mystical = value; }}

		/// <summary>
		/// NextDay_Mystical before any value was loaded into it.
		/// </summary>
		static readonly DateTime NextDay_Mystical_default = default(DateTime);

		/// <summary>
		/// The unset date: a date equal to it was never given.
		/// </summary>
		static readonly DateTime static_default_DateTime = default(DateTime);

		/// <summary>
		/// When the returning-user calendar next turns a day.
		/// </summary>
		[TemplateIgnoreAttribute(true)]
		public DateTime NextDay_ReturningUser { get; set; }
        #endregion
        #region BEST_ABTEST
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshTimer()
        {
            if (NextDay_Mystical == NextDay_Mystical_default)
            {
                // First load
                return;
            }

#if MODULE_BEST_AB_TESTING_COMPONENT
            GameApp.Instance.Game.BestABTesting.RefreshTimer(DateTime.Now, NextDay_Mystical);
#endif
        }
        #endregion
        #region BLACK_MARKET_ADS_REPLACEMENT
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AdsReplacementResetBlackMartket(Action<AdsReplacementResponse> callback)
		{
			AdsReplacementResponse response = new AdsReplacementResponse();
#if MODULE_ADS_REPLACEMENT
			if(AdsReplace.BlackMarket.enable)
			{
				response.preFeatureResult = "success";
				if (callback != null)
					callback(response);

                if (BlackMarket == null || BlackMarket.expireDate <= DateTime.Now)
                {
                    OpenBlackMarket(true);
                    return;
                }

				TimeSpan span = BlackMarket.expireDate.Subtract(DateTime.Now);
				
                DateTime now = DateTime.Now;
                DateTime timer = BlackMarket.timer;

                // add transaction fee
                PriceInfo price = new PriceInfo(ServerCurrencyType.USD, this.FinalCostMultiplier(BlackMarket.resetCost.currencyType == "USD" ? 0 : double.Parse(BlackMarket.resetCost.value)));
                if (!TryPurchaseCurrency(price))
                {
                    if (callback != null)
                    {
                        AdsReplacementResponse response2 = new AdsReplacementResponse();
                        response2.preFeatureResult = "item_cost_fail";
                        callback(response2);
                    }

                    return;
                }

				OpenBlackMarket(true, delegate(OpenBlackMarketResult result)
				{
					Dictionary<string, object> obj = new Dictionary<string, object>();
					obj["sku"] = "RESET_BLACK_MARKET_ADS";
					obj["costcurrency"] = "market";
					obj["costamount"] = AdsReplace.BlackMarket.cost;
					obj["state"] = "SUCCESS";
					CrossPromotion.SendSocialEvent("fill_opportunity_cost", obj);

                    BlackMarket.expireDate = now.Add(span);
                    // DO GIFT SHOP WORK TO ALLOW MOBILE TIMER START
                    BlackMarket.timer = Telemetry.ServerApproximateTime.GetServerDateTime().Add(timer - now);
                });
			}
			else
			{
#endif
				response.preFeatureResult = "market_not_available";
				if (callback != null)
					callback(response);
#if MODULE_ADS_REPLACEMENT
			}
#endif
		}
        #endregion
        #region GUILDWARS
        [TemplateIgnore(true)]
        public List<LoadoutHeroCollection> GuildWarOpponentSpawnInfoList { [MethodImpl(MethodImplOptions.NoInlining)]
        private set; [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        [TemplateIgnore(true)]
        public Dictionary<string, int> GuildWarOpponentDefenseGuardianSkills { [MethodImpl(MethodImplOptions.NoInlining)]
        private set; [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        private GuildwarData GuildwarDataCache { [MethodImpl(MethodImplOptions.NoInlining)]
        set; [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        private bool GuildwarDataCacheFirst { [MethodImpl(MethodImplOptions.NoInlining)]
        set; [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        [TemplateIgnore(true)]
        public static GuildwarOpponent GW_PreSelectedOpponent { [MethodImpl(MethodImplOptions.NoInlining)]
        private set; [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GW_SetPreSelectedOpponent(GuildwarOpponent opp)
        {
            if (opp == null)
            {
                this.Log.Info("GuildwarOpponent preselected NULL");
            }

            else
            {
                if (GW_PreSelectedOpponent != null && GW_PreSelectedOpponent.playerCoreInfo != null && opp.playerCoreInfo != null)
                {
                    Ixtarex.Log.Assert(GW_PreSelectedOpponent.playerCoreInfo.isEnemy == opp.playerCoreInfo.isEnemy && GW_PreSelectedOpponent.playerCoreInfo.id == opp.playerCoreInfo.id);
                }

                GW_PreSelectedOpponent = opp;
            }
        }

        [TemplateIgnore(true)]
        public DateTime GW_LastAutomatchupTry { [MethodImpl(MethodImplOptions.NoInlining)]
        set; [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        public int CurrentGuildwarEventIndex { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        public GuildwarStatus GuildwarEventStatus { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        public DateTime GuildwarStatusEndDate { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        public GuildwarMatchupStatus GuildwarMatchupEventStatus { [MethodImpl(MethodImplOptions.NoInlining)]
        get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GW_SetGuildwarDataOutdated(bool useCallback = true)
        {
            GuildwarDataCacheFirst = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GW_SendForceUpdateMsg()
        {
            GW_SetGuildwarDataOutdated(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Ixtarex.Engine.UI.Diagnostics.Debug("Guildwar")]
        public static void GW_1_Register()
        {
            if (GameApplication.Instance.GameDefinition.GetComponent<GuildWarDataComponent>(true) != null)
            {
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("GW_RegisterToClanwar not supported");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Ixtarex.Engine.UI.Diagnostics.Debug("Guildwar")]
        public static void GW_2_StartWar()
        {
            if (GameApplication.Instance.GameDefinition.GetComponent<GuildWarDataComponent>(true) != null)
            {
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("GW_RegisterToClanwar not supported");
            }
        }
        #endregion
		#region GW_MATCHMAKING
		
		#endregion
		#region GW_MATCHMAKING_opp_pool_v2
		
		#endregion
		#region HEROBONUSES
		
		#endregion
		#region LAST_STAND
		
		#endregion
		#region LAST_STAND_OPPONENTS
		
		#endregion
		#region NOTIFICATION
		
		#endregion
		#region GAME HELPERS (named by this file only)
		/// <summary>
		/// The states the game's state stack enters for the clan rewards (GameStateStack).
		/// </summary>
		public enum GameState
		{
			USER_CLANGIFTREWARD,
			CLAN_COLLECT_REWARDS
		}

		/// <summary>
		/// Whether a daily-login calendar's rewards are claimed by themselves (CRM calendar rows'
		/// AUTO_CLAIM).
		/// </summary>
		public enum AutoClaimType
		{
			FALSE,
			TRUE
		}

		/// <summary>
		/// A calendar row of the CRM's calendar tables, as CrmTable.GetContent reads it.
		/// </summary>
		public class CalendarModel
		{
			public VisibilityType visibility;
			public AutoClaimType autoClaim;
			public DateTime calendarStartTime;
		}

		/// <summary>
		/// Names of the columns of the game's data tables that the profile reads.
		/// </summary>
		public static class Mapping
		{
			public const string HERO_RARITY_LEVEL_30STAR = "HERO_RARITY_LEVEL_30STAR";
			public const string AWARD_REQUIREMENT_TYPE_HEROES_LEVELS = "AWARD_REQUIREMENT_TYPE_HEROES_LEVELS";
			public const string AWARD_REQUIREMENT_TYPE_ABILITY_LEVELS = "AWARD_REQUIREMENT_TYPE_ABILITY_LEVELS";
		}

		/// <summary>
		/// A row of the clan contribution rewards table: the contribution a state needs.
		/// </summary>
		public class ClanContributionReward
		{
			public int Amount { get; set; }
		}

		/// <summary>
		/// What the clan reward screens are opened with: the one reward collected, or the clan
		/// rewards the player can collect.
		/// </summary>
		public class CollectClanRewardData
		{
			public LevelRewardData Reward { get; private set; }
			public Dictionary<int, string> RewardIds { get; private set; }
			public Dictionary<int, LevelRewardData> Rewards { get; private set; }
			public int Count { get; private set; }

			public CollectClanRewardData(LevelRewardData reward)
			{
				Reward = reward;
				Count = reward != null ? 1 : 0;
			}

			public CollectClanRewardData(Dictionary<int, string> rewardIds, Dictionary<int, LevelRewardData> rewards, int count)
			{
				RewardIds = rewardIds;
				Rewards = rewards;
				Count = count;
			}
		}

		/// <summary>
		/// The game's state stack as the profile drives it: a task run now, then its follow-up; a
		/// state entered is told to the user interface (a plain relay).
		/// </summary>
		public static class GameStateStack
		{
			/// <summary>
			/// Raised with the owner, the state, what it is opened with and who asked, when a state
			/// is entered.
			/// </summary>
			public static event Action<object, GameState, CollectClanRewardData, object> ComponentTaskStarted;

			public static void StartTask(object owner, Action task, Action onDone)
			{
				task();
				if (onDone != null)
					onDone();
			}

			public static void StartComponentTask(object owner, GameState state, CollectClanRewardData data, object caller)
			{
				Action<object, GameState, CollectClanRewardData, object> handler = ComponentTaskStarted;
				if (handler != null)
					handler(owner, state, data, caller);
			}
		}

		/// <summary>
		/// The clan rewards table (GameTable.CLAN_REWARD of the loaded data) read into the clan
		/// reward screen's model: the reward ids by the skill they go with.
		/// </summary>
		public static class ClanRewardTableInc
		{
			public static void LoadTable()
			{
				ClanRewardComponent clan = PlayerProfileComponent.Instance?.CmpClanComp;
				if (clan == null)
					return;

				clan.ClanRewardTableID.Clear();
				Database.Table data = Database.FindLoadedTable(GameTable.CLAN_REWARD);
				int idColumn = data == null ? -1 : Array.IndexOf(data.Fields, "ID");
				if (idColumn >= 0)
				{
					int skillColumn = Array.IndexOf(data.Fields, clan.SkillIdColumn ?? "");
					for (int row = 0; row < data.RowCount; row++)
					{
						string id = data[row, idColumn].ToValue<string>();
						string skill = skillColumn < 0 ? id : data[row, skillColumn].ToValue<string>();
						List<string> ids;
						if (!clan.ClanRewardTableID.TryGetValue(skill, out ids))
							clan.ClanRewardTableID[skill] = ids = new List<string>();
						ids.Add(id);
					}
				}
				clan.ClanRewardTable = clan.ClanRewardTableID.Values.SelectMany(ids => ids).ToArray();
			}
		}

		/// <summary>
		/// The new hero a reward of a type gives, when the reward names no hero of its own.
		/// </summary>
		public static class DataLoaderModel
		{
			/// <summary>
			/// The first hero of the champions table of the class the type names (null when it names
			/// none).
			/// </summary>
			public static string GetNewHeroRewardData(string type)
			{
				CharacterComponent.CharClass charClass;
				if (GameDatabase.Instance == null || !Enum.TryParse(type, true, out charClass))
					return null;
				HeroDef hero = GameDatabase.Instance.GetHeroDefByClass(charClass);
				return hero != null ? hero.HeroID : null;
			}
		}

		/// <summary>
		/// The game's helpers over its data tables and its guild actions, as the profile calls them.
		/// </summary>
		public class GameComponentEx
		{
			/// <summary>
			/// The user interface's first menu screen, by name (UserInterfaceManager.GoTo).
			/// </summary>
			public const string MENU_FIRST_SCREEN = "MENU_FIRST_SCREEN";

			public PlayerProfileComponent PlayerProfile { get; private set; }
			public GameClanComponent CmpClan { get; private set; }
			public GameClanChatComponent Chat { get; private set; }

			/// <summary>
			/// The player's profile is saved.
			/// </summary>
			public void SaveAll()
			{
				_ = PlayerProfile.SaveAsync(CancellationToken.None);
			}

			/// <summary>
			/// Runs the action on the world's thread with the player's profile, clan and clan chat.
			/// </summary>
			public static void DoGuildSyncAction(Action<GameComponentEx> action)
			{
				PlayerProfileComponent profile = PlayerProfileComponent.Instance;
				if (profile == null || profile.World == null)
					return;
				profile.World.Context.Post(_ => action(new GameComponentEx { PlayerProfile = profile, CmpClan = profile.CmpClanRegistered, Chat = profile.CmpClanChat }), null);
			}

			/// <summary>
			/// The row of the loaded data table keyed key (its first column): the cell of that
			/// column as T, or, T a row class, the whole row read as T; default when none.
			/// </summary>
			public static T GetValueFromTable<T>(string table, string column, string key)
			{
				Database.Table data = Database.FindLoadedTable(table);
				int row = data == null || data.Fields.Length == 0 ? -1 : data.FindIndex(data.Fields[0], key);
				if (row < 0)
					return default(T);
				if (typeof(T) != typeof(string) && typeof(T).IsClass)
					return (T)typeof(Database.Entry).GetMethod("As").MakeGenericMethod(typeof(T)).Invoke(new Database.Entry(data.Fields, data.Rows[row]), null);
				int col = Array.IndexOf(data.Fields, column);
				return col < 0 ? default(T) : data[row, col].ToValue<T>();
			}

			/// <summary>
			/// The cell of the column of the loaded data table's first row whose keyColumn reads as
			/// key, as T; default when none.
			/// </summary>
			public static T GetValueFromTable<T>(string table, string keyColumn, string key, string column)
			{
				Database.Table data = Database.FindLoadedTable(table);
				int row = data == null ? -1 : data.FindIndex(keyColumn, key);
				int col = data == null ? -1 : Array.IndexOf(data.Fields, column);
				return row < 0 || col < 0 ? default(T) : data[row, col].ToValue<T>();
			}

			/// <summary>
			/// Whether the performance names a hero of the champions table.
			/// </summary>
			public static bool IsValidHeroPerformance(string performance)
			{
				return !string.IsNullOrEmpty(performance) && GameDatabase.Instance != null && GameDatabase.Instance.Heroes.Any(hero => hero.HeroID == performance);
			}

			/// <summary>
			/// A reward of that type (an amount the profile keeps, like a currency) is given to the
			/// player: realValue times the quantity (a number in text); then onGiven gets the type
			/// and the amount given. value is the amount as the reward lists it.
			/// </summary>
			public static void TriggerRewardState(object owner, string type, int value, Action<object[]> onGiven, string quantity, int realValue)
			{
				PlayerProfileComponent profile = PlayerProfileComponent.Instance;
				int count;
				if (profile == null || string.IsNullOrEmpty(type) || !int.TryParse(quantity, out count))
					return;
				int amount = realValue * count;
				profile.AddCurrency(type, amount, Game.Tracking.IncomeSource.Shop);
				if (onGiven != null)
					onGiven(new object[] { type, amount });
			}

			/// <summary>
			/// Whether an inequality between two numbers holds ("12>=10"; also <=, >, <, ==, !=). With
			/// no right side there is no requirement: true. A side that is not a number: false.
			/// </summary>
			public static bool CheckInequalitiesString(string inequality)
			{
				System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(inequality ?? "", @"^\s*([^<>=!\s]*)\s*(>=|<=|==|!=|>|<)\s*(\S*)\s*$");
				if (!match.Success)
					return false;
				if (match.Groups[3].Value.Length == 0)
					return true;
				double left, right;
				if (!double.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out left)
					|| !double.TryParse(match.Groups[3].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out right))
					return false;
				switch (match.Groups[2].Value)
				{
					case ">=": return left >= right;
					case "<=": return left <= right;
					case ">": return left > right;
					case "<": return left < right;
					case "==": return left == right;
					default: return left != right;
				}
			}
		}

		/// <summary>
		/// A new hero of that id, with the next unique id, joins the player's collection, to be
		/// saved (null when the champions table has no such hero).
		/// </summary>
		public HeroDef AddHeroById(string heroId)
		{
			HeroData data = GameDatabase.Heroes.FirstOrDefault(h => h.HeroID == heroId);
			if (data == null || Heroes == null)
				return null;
			HeroDef hero = new HeroDef { HeroID = heroId, Element = data.Element.ToString(), VotingCategory = GlobalVoting.ConvertToVoteCategory(data.Element.ToString()), UniqueID = ++InventoryInstanceGenerator };
			Heroes.Add(hero);
			AddDirtyObject(hero);
			AcquireHero(hero, DateTime.Now);
			return hero;
		}
		#endregion
	}

	/// <summary>
	/// The game's rewards to the player asked by the game code: a hero given, and the reward screen
	/// asked of the user interface (a plain relay it subscribes to; the game can't call it).
	/// </summary>
	[Component("Meta/RewardCore", false)]
	public class RewardCore : Component
	{
		/// <summary>
		/// Raised with the name of the reward screen to open.
		/// </summary>
		public static event Action<string> RewardScreenRequested;

		/// <summary>
		/// The hero of that id joins the player's collection (nothing for no hero).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHeroReward(string heroId)
		{
			if (!string.IsNullOrEmpty(heroId) && PlayerProfileComponent.Instance != null)
				PlayerProfileComponent.Instance.AddHeroById(heroId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OpenRewardScreen(string screen)
		{
			Action<string> handler = RewardScreenRequested;
			if (handler != null)
				handler(screen);
		}
	}

	/// <summary>
	/// The clan reward screen's model, on the game definition's object: the player's clan rewards
	/// (join/creation rewards under negative levels, gifts under their order), the clan gift tables,
	/// the rewards the player can collect, and its notices to the user interface (plain relays).
	/// </summary>
	[Component("Meta/ClanRewards", false)]
	public class ClanRewardComponent : Component
	{
		/// <summary>
		/// How long a clan gift can be collected (set by the template).
		/// </summary>
		public class ClanGiftSettings
		{
			public int lifeTimeH;
		}

		/// <summary>
		/// The clan's rewards by level key ("-2": join, "-1": creation, "-3": rewards to collect,
		/// "0", "1"...: gifts); the empty "-3" marker is not enumerated.
		/// </summary>
		public class LevelRewardList : IEnumerable<LevelRewardData>
		{
			private readonly Dictionary<string, LevelRewardData> rewards = new Dictionary<string, LevelRewardData>();

			public int Count { get { return rewards.Count; } }

			public void Set(string level, LevelRewardData reward) { rewards[level] = reward; }
			public void Set(int level, LevelRewardData reward) { Set(level.ToString(), reward); }
			public void Add(string level, LevelRewardData reward) { rewards.Add(level, reward); }
			public bool Remove(string level) { return rewards.Remove(level); }
			public bool Remove(int level) { return Remove(level.ToString()); }

			public List<LevelRewardData> FindAll(Predicate<LevelRewardData> match)
			{
				return this.Where(reward => match(reward)).ToList();
			}

			public IEnumerator<LevelRewardData> GetEnumerator()
			{
				return rewards.Values.Where(reward => reward != null).ToList().GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		/// <summary>
		/// The clan reward ids by the skill they go with; [index] is the index-th id of the whole
		/// table (ClanRewardTable's order).
		/// </summary>
		public class ClanRewardIdTable : Dictionary<string, List<string>>
		{
			public string this[int index]
			{
				get { return Values.SelectMany(ids => ids).ElementAt(index); }
			}
		}

		/// <summary>
		/// The clan screen's notices (a plain relay).
		/// </summary>
		public class ClanRewardUI
		{
			public static event Action ContributionProgressBarUpdated;

			public void UpdateContributionProgressBar()
			{
				Action handler = ContributionProgressBarUpdated;
				if (handler != null)
					handler();
			}
		}

		/// <summary>
		/// Raised with a gift reward's level key, performance, type, sent date and icon when it is
		/// put in the clan screen's rewards.
		/// </summary>
		public static event Action<string, string, string, string, string> RewardLoaded;

		public ClanGiftSettings RwdClanGift { get; set; } = new ClanGiftSettings();

		/// <summary>
		/// The column of the clan rewards table that names the skill a reward goes with (set by the
		/// template; none: each reward on its own).
		/// </summary>
		public string SkillIdColumn { get; set; }

		/// <summary>
		/// The hero and skill levels the player chose for the clan rewards' requirements.
		/// </summary>
		public int SelectedHeroLevel { get; set; }
		public int SelectedSkillLevel { get; set; }

		public ClanRewardUI CmpUI { get; private set; } = new ClanRewardUI();
		public LevelRewardList ListLevelRewards { get; private set; } = new LevelRewardList();
		public string[] ClanRewardTable { get; set; } = new string[0];
		public ClanRewardIdTable ClanRewardTableID { get; private set; } = new ClanRewardIdTable();
		public LevelRewardData CurrentClanRewardLvl { get; set; }
		public int NumCollectableRewards { get; set; }
		public Dictionary<int, string> ListCollectableRewardsID { get; private set; } = new Dictionary<int, string>();
		public Dictionary<int, LevelRewardData> ListCollectableRewards { get; private set; } = new Dictionary<int, LevelRewardData>();

		/// <summary>
		/// The gift reward ids collected, by the date they were sent.
		/// </summary>
		public Dictionary<string, string> IdFromFrame { get; private set; } = new Dictionary<string, string>();

		public string ClanContributionState
		{
			get { return PlayerProfileComponent.Instance?.ClanContributionState; }
		}

		public List<string> ClanRewardsSent
		{
			get { return PlayerProfileComponent.Instance?.ClanRewardsSent; }
		}

		/// <summary>
		/// Whether a gift sent then can no longer be collected.
		/// </summary>
		public bool LifeTimeExpired(DateTime sentTime)
		{
			return DateTime.Now > sentTime.AddHours(RwdClanGift.lifeTimeH);
		}

		/// <summary>
		/// The reward of that id among the clan's rewards (null when none).
		/// </summary>
		public LevelRewardData GetLevelRewardFromSkillID(string id)
		{
			return ListLevelRewards.FirstOrDefault(reward => reward.Id == id);
		}

		/// <summary>
		/// The player's contribution state is sent to the game's analytics.
		/// </summary>
		public void SendClanContributionState()
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			if (profile != null)
				profile.APICustomizedEvent.ClanContributionState(new[] { ClanContributionState });
		}

		/// <summary>
		/// The gifts' state is kept on the server (the clan tables saved with the profile).
		/// </summary>
		public void SendClanClaimGiftState()
		{
			SaveTableNetWork();
		}

		private GameTable.Table GetTable(string table)
		{
			return GameApplication.Instance.GameDefinition.GetComponent<GameTable>(true).GetTable(table);
		}

		/// <summary>
		/// The table is emptied (its rows to be ordered by sortColumn) and the tables saved.
		/// </summary>
		public void ResetTable(string table, string sortColumn = null)
		{
			ResetTableNoSave(table);
			GetTable(table).SortColumn = sortColumn;
			SaveTableNetWork();
		}

		public void ResetTableNoSave(string table)
		{
			GetTable(table).Clear();
		}

		public void TableAddRow(string table, params string[] cells)
		{
			GetTable(table).AddRow(cells);
		}

		/// <summary>
		/// The clan gift tables are kept in the player's profile, which is saved.
		/// </summary>
		public void SaveTableNetWork()
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			if (profile == null)
				return;
			profile.Set(GameTable.CLAN_GIFT, GetTable(GameTable.CLAN_GIFT).Rows);
			profile.Set(GameTable.CLAN_GIFT_RECEIBED, GetTable(GameTable.CLAN_GIFT_RECEIBED).Rows);
			_ = profile.SaveAsync(CancellationToken.None);
		}

		public void LoadTableRewards(string level, string performance, string type, string sentDate, string icon)
		{
			Action<string, string, string, string, string> handler = RewardLoaded;
			if (handler != null)
				handler(level, performance, type, sentDate, icon);
		}
	}
}
