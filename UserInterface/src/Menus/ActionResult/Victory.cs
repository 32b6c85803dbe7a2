/*
 * Drives the screen shown when a mission ends, for both wins and losses. Init finds the layout's
 * elements and reads the ResultScreenParams the screen was pushed with. OnFocusIn then runs the
 * sequence: it blocks input, chooses which buttons show, lights the earned stars, plays win or
 * defeat animations, hands rewards to ResultScreen once the loading bar hides, and sends
 * analytics. Reward amounts are kept in settable properties that the ad callbacks scale in place
 * before RefreshXpAndBasicRewards redraws the champion XP bar and the reward rows. OnFocusOut and
 * OnPop undo the subscriptions, tweens, VFX and callbacks that focus-in set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Utilities;

using Game;
using UserInterface.Controls.LevelUp;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Controls.Broadcast;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Loading;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Sound;

namespace UserInterface.Menus.ActionResult
{
    partial class ResultScreenParams
    {
        private int completedRounds;

        /// <summary>
        /// CompletedRounds can be written but not read through this property. EndTime is read for
        /// the PvP result time and for the battle outcome event's timeTaken.
        /// </summary>
        public int CompletedRounds { set { completedRounds = value; } }
        public Ixtarex.Engine.Time EndTime { get { return endTime; } set { endTime = value; } }
    }

    public partial class Victory : MenuBase, IVFXPlayable
    {
        #region Properties

        public List<ChampionVO> TeamLoadout { get; private set; }
        /// <summary>
        /// Callers set the reward lists, XP and multipliers; only this screen reads them. The ad
        /// paths overwrite their amounts in place.
        /// </summary>
        public List<LevelRewardData> BasicRewards { private get; set; }
        public List<LevelRewardData> MiscRewards { private get; set; }
        public LevelRewardData ChampionXP { private get; set; }
        public VFXManager VfxManager { private get; set; }
        public int AwardedXP { private get; set; }
        public float? IncentivizedMultiplier { private get; set; }
        public float? AdsReplacementMultiplier { private get; set; }
        public string MissionName { private get; set; }
        public bool TouchBeginInMenu { private get; set; }
        public LevelDescriptor CurrentLevel { private get; set; }
        /// <summary>
        /// Set by either ad callback when a doubled reward is granted, and readable from outside.
        /// </summary>
        public bool HasDoubledReward { get; private set; }
        #endregion

        #region Controls

        // Sprite
        private Sprite mc_skipExp;
        private Sprite mc_inputBlocker;
        private Sprite mc_titleHolder;
        private Sprite mc_decotitleHolder;
        private Sprite mc_rewardHolder;
        private Sprite mc_buttonHolder;

        // Text
        private TextBase tf_victory;
        private TextBase tf_victoryDeco;
        private TextBase tf_missionName;
        private TextBase tf_decoVictory;
        private TextBase tf_decoMissionName;
        private TextBase tf_xpBoosterAmount;
        private TextBase tf_goldBoosterAmount;
        private TextBase tf_continue;

        // Custom Controls
        private LevelUpPopUp mc_levelUpPopUp;
        private ArenaScore mc_arenaScore;
        private WorldDisplay mc_vfxHolder;
        /// <summary>
        /// Recreated on each focus-in; ReleaseVFX removes and returns every instance in it.
        /// </summary>
        private List<VFX> list_vfxInstances;
        private TextBase tf_endTime;
        private VictoryBestRecordTooltip mc_bestRecord;
        private VictoryBestRecordTooltip mc_newRecord;
        private TextBase tf_autoReplayTime;

        #endregion

        #region Dependencies

        PlayerProfileBridge _playerProfileBridge;
        InventoryBridge _inventoryBridge;
        GameplayBridge _gameplayBridge;
        MissionBridge _missionBridge;
        ResultScreenParams _resultScreenArgs;
        bool? _showReplay;

        #endregion

        private int animationCnt;
        private float animationSpeed;
        private List<TweenMax> list_tween;
        /// <summary>
        /// Cleared on focus-in and set once a star's reward animation plays its sound.
        /// </summary>
        private bool isExpSFXPlaying;
        private bool showButtonAnimation;
        private CaptchaPopUpParam _captchaResult;
        private int secondsToReplay;
        /// <summary>
        /// Countdown tween made by SetTimer. The stop alert either kills it or resumes it.
        /// </summary>
        private TweenLite tick_timer;

        /// <summary>
        /// The bridges are created at construction, so they exist before Init and every later
        /// handler uses them.
        /// </summary>
        public Victory()
            : base()
        {
            _playerProfileBridge = new PlayerProfileBridge();
            _inventoryBridge = new InventoryBridge();
            _gameplayBridge = new GameplayBridge();
            _missionBridge = new MissionBridge();
        }

        protected override void Init()
        {
            base.Init();

            // The fight's result the screen is pushed with, its team and the mission's result.
            _resultScreenArgs = Params as ResultScreenParams;
            TeamLoadout = _resultScreenArgs?.TeamList;
            // With no ResultScreenParams, the null-conditional reads leave the team and mission
            // result null rather than throwing here.
            _gameplayBridge.MissionResult = _resultScreenArgs?.MissionResult;

            mc_skipExp = GetElement<Sprite>("mc_skipExp");
            mc_inputBlocker = GetElement<Sprite>("mc_inputBlocker");
            mc_titleHolder = GetElement<Sprite>("mc_titleHolder");
            mc_decotitleHolder = GetElement<Sprite>("mc_decoTitleHolder");
            mc_rewardHolder = GetElement<Sprite>("mc_rewardHolder");
            mc_buttonHolder = GetElement<Sprite>("mc_buttonHolder");
            mc_vfxHolder = GetElement<WorldDisplay>("mc_3dModel");
            tf_victory = GetElement<TextBase>("mc_titleHolder.mc_bg.tf_title");
            tf_victoryDeco = GetElement<TextBase>("mc_titleHolder.mc_decoBg.tf_title");
            tf_missionName = GetElement<TextBase>("mc_titleHolder.mc_bg.tf_name");
            tf_decoVictory = GetElement<TextBase>("mc_decoTitleHolder.mc_bg.tf_title");
            tf_decoMissionName = GetElement<TextBase>("mc_decoTitleHolder.mc_bg.tf_name");
            tf_endTime = GetElement<TextBase>("mc_endTime");
            tf_continue = GetElement<TextBase>("tf_continueText");
            tf_xpBoosterAmount = GetElement<TextBase>("mc_xpBooster.tf_amount");
            tf_goldBoosterAmount = GetElement<TextBase>("mc_goldBooster.tf_amount");
            mc_levelUpPopUp = GetElement<LevelUpPopUp>("mc_leveledUpPopUp");
            mc_bestRecord = GetElement<VictoryBestRecordTooltip>("tt_best_record");
            mc_newRecord = GetElement<VictoryBestRecordTooltip>("tt_new_record");
            // The arena score control is built from the library by type name. Its victory sound
            // flag is set before Init, and its mouse input is turned off so it does not take taps
            // meant for the screen.
            mc_arenaScore = (ArenaScore)Library.CreateInstance(typeof(ArenaScore).FullName, null);
            mc_arenaScore.ShowVictorySFX = true;
            mc_arenaScore.Init();
            mc_pvpHolder.AddChild(mc_arenaScore);
            mc_arenaScore.MouseEnabled = false;

            tf_autoReplayTime = GetElement<TextBase>("mc_buttonHolder.tf_replay_count");

            // The auto-replay count starts hidden, and OnPush hides it again on each push.
            tf_autoReplayTime.Visible = false;

            SetLocalizedStringsFromID(
                new KeyValuePair<TextBase, string>(tf_victory, "IDS_RESULT_VICTORY"),
                new KeyValuePair<TextBase, string>(tf_victoryDeco, "IDS_RESULT_VICTORY"),
                new KeyValuePair<TextBase, string>(tf_continue, "IDS_TAP_TO_CONTINUE"),
                new KeyValuePair<TextBase, string>(tf_endTime, "IDS_STATS_TIME"),
                 new KeyValuePair<TextBase, string>(tf_autoReplayTime, "IDS_AUTOREPLAY_TIMES")
            );

            // Control initiation
            InitHeroBadge("mc_dampener.mc_heroBadge");

            // The champion icons are filled here only when the additional init flag is off.
            if (!Victory_additionalInit) FillChampionIcon();
           
            // The decorative title copies, the top panel, the input blocker and the skip layer
            // start hidden. OnFocusIn shows the blocker and skip layer while rewards play.
            tf_victoryDeco.Visible = false;
            tf_decoVictory.Visible = false;
            tf_decoMissionName.Visible = false;
            mc_bg.SetChildVisible("mc_decoTopPanel", false);
            mc_inputBlocker.Visible = false;
            mc_skipExp.Visible = false;
        }

        protected override void Destroy()
        {
        }

        protected override void RegisterFocusedListeners()
        {
            UnregisterFocusedListeners();
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            // Clearing the level-up callback means a pop-up still animating after focus is lost
            // does not call back into this screen.
            mc_levelUpPopUp.LevelUpEndCallback = null;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            tf_autoReplayTime.Visible = false;
        }

        protected async override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // The ticket from the loading screen is used below both to hide the bar before rewards
            // are handled and to schedule the deferred hero badge setup.
            var ticket = LoadingScreen.Instance.GetHideBarTicket();

            _captchaResult = null;

            Game.EventManager.GetInstance().StartTimer("SINCEFOCUSIN");
            float loadScreenExitDuration = 2.5f;

            // The blocker and skip layer stay up until RemoveBlocker hides them.
            mc_inputBlocker.Visible = true;
            mc_skipExp.Visible = true;
            isExpSFXPlaying = false;


            // Navigation buttons are hidden in online multiplayer and in the TSN tutorial. The
            // mode button also needs a non-event sub-mission, and the next button additionally
            // needs a next mission.
            var visible = (isMultiOnline || (GameUtils.IsTutorial && _missionBridge.IsTutorialTSN)) ? false : true;
            mc_buttonHolder.GetElement<BitmapBase>("mc_modeBtn").Visible = _missionBridge.CurrentSubMission.IsEvent == false && visible;
            mc_buttonHolder.GetElement<BitmapBase>("mc_nextBtn").Visible = (_missionBridge.CurrentSubMission.IsEvent == false && visible && _missionBridge.HasNextMission);
            // When a boost is available, continue shows only while the end-boost button is hidden;
            // otherwise it always shows.
            mc_continueBtn.Visible = isBoostAvailable ? mc_endBoostBtn.Visible == false : true;

            if (_playerProfileBridge.EnergyEnabled)
                _playerProfileBridge.RefreshEnergy();

            // Paired with the removal in OnFocusOut, so each focus cycle holds one subscription.
            _playerProfileBridge.EnergyChanged += ProfileEnergyChangedHandler;

            // processingRewards stays true until the reward handling below or RemoveBlocker clears
            // it.
            processingRewards = true;
            DeferredAwaiter lastWave = null;

            // This runs before LevelUpEndCallback is set further down. Calling it after that point
            // would clear the callback again, because registering unregisters.
            RegisterFocusedListeners();

            list_vfxInstances = new List<VFX>();
            rewardList = GetElement<ListView>("mc_rewardHolder.mc_rewardList");

            // handle stars
            // stars are wrapped in group mc_stars
            Sprite group_stars = GetElement<Sprite>("mc_stars");

            // group should not visible if it's not pvp mission
            if (group_stars != null && _missionBridge.IsMultiplayerMission(_missionBridge.CurrentSubMission.LevelType))
            {
                ProcessBestRecord();
                
                PlayArenaVictorySFX();
                string resultMessage;
                int starNum;
                // True when any team member is a friend's lent champion. The flag goes into the
                // result equation.
                bool hasFriendChampion = _resultScreenArgs.TeamList.Exists(x => x.IsFriendLending);

                ResultScreen.ResultScreenHandlingEquation(this, _resultScreenArgs, hasFriendChampion, out resultMessage, out starNum);
                

                // Reports the elapsed time for the momentum timer started by NextTouchEndHandler
                // once the arena score calls back.
                Action<object> cb = (object param) => { EventManager.GetInstance().ComputeAndSendElapsedTime("Momentum_PlayToNextMission_AND_PvpMissionTime"); };
                // A real arena score change is shown only outside bravery mode, and only with a
                // PvP result of win or lose. Face-to-face levels count as PVP and the rest as
                // RIVAL.
                if (GameUtils.IsBraveryMissionMode() == false && 
                    _missionBridge.PvpMissionResult != null &&
                    (_missionBridge.PvpMissionResult.result == MissionPvpResult.RESULT_WIN || _missionBridge.PvpMissionResult.result == MissionPvpResult.RESULT_LOSE))
                {
                    var missionType = (_missionBridge.IsFaceToFaceMission(_missionBridge.CurrentSubMission.LevelType) == true) ? ConsumableBroadcastMessage.MissionType.PVP : ConsumableBroadcastMessage.MissionType.RIVAL;
                    mc_arenaScore.Init(_missionBridge.PvpMissionResult.arenaScoreDelta, cb, _resultScreenArgs.IsWinner, missionType, _missionBridge.PvpMissionResult.result == MissionPvpResult.RESULT_CHEATED);

                }
                else
                {
                    // Otherwise the score control gets -1 as its change, no winner and the PVP
                    // type.
                    mc_arenaScore.Init(-1, cb, false, ConsumableBroadcastMessage.MissionType.PVP, false);
                }

                InitResultTime(_resultScreenArgs.EndTime.Seconds);
            }


            // Check mission result (won / lost / draw)
            if (group_stars != null)
            {
                mc_stageCapture.Visible = true;
                mc_stageCapture.MouseEnabled = false;

                // Each star level hides its cover once the star count reaches it, then plays the
                // reward animation for the star sprite passed to Parallel. For example, Stars = 3
                // keeps levels 5 and 4 covered (3 < 5, 3 < 4) and uncovers levels 3, 2 and 1.
                mc_level5.Parallel(args =>
                {
                    mc_level5.Visible = _resultScreenArgs.Stars < 5;

                    if (!mc_level5.Visible)
                        PlayRewardAnimation(args);
                }, group_stars.GetElement<Sprite>("mc_five").GetElement<Sprite>("mc_star_5"));

                mc_level4.Parallel(args =>
                {
                    mc_level4.Visible = _resultScreenArgs.Stars < 4;

                    if (!mc_level4.Visible)
                        PlayRewardAnimation(args);
                }, group_stars.GetElement<Sprite>("mc_four").GetElement<Sprite>("mc_star_4"));

                mc_level3.Parallel(args =>
                {
                    mc_level3.Visible = _resultScreenArgs.Stars < 3;

                    if (!mc_level3.Visible)
                        PlayRewardAnimation(args);
                }, group_stars.GetElement<Sprite>("mc_three").GetElement<Sprite>("mc_star_3"));

                mc_level2.Parallel(args =>
                {
                    mc_level2.Visible = _resultScreenArgs.Stars < 2;

                    if (!mc_level2.Visible)
                        PlayRewardAnimation(args);
                }, group_stars.GetElement<Sprite>("mc_two").GetElement<Sprite>("mc_star_2"));

                mc_level1.Parallel(args =>
                {
                    mc_level1.Visible = _resultScreenArgs.Stars < 1;

                    if (!mc_level1.Visible)
                        PlayRewardAnimation(args);
                }, group_stars.GetElement<Sprite>("mc_one").GetElement<Sprite>("mc_star_1"));

                

                // The level-up pop-up's readiness is kept as lastWave. Rewards are handled right
                // away below only when that wave is not processing.
                mc_levelUpPopUp.LevelUpEndCallback = LevelUpEndHandler;

                //Lock both champion xp bar and profile xp bar for Level Up scenario
                lastWave = mc_levelUpPopUp.LevelUpReady;


                // A winner gets the full victory animations. A loss plays the defeat pose and
                // pauses gameplay.
                if (_resultScreenArgs.IsWinner)
                {
                    PlayAnimation("mc_top", AnimationController.Play, "victory_BG");
                    PlayAnimation("mc_handle", AnimationController.Play, "victory_handle");
                    PlayAnimation("mc_hero", AnimationController.Play, "victory_idle");
                    PlayAnimation("mc_hero.mc_3dModel", AnimationController.Play, "idle");
                }
                else
                {
                    PlayAnimation("mc_hero", AnimationController.Play, "victory_defeat");
                    _gameplayBridge.PauseGameplay();
                }

                motionEngine = mc_hero.GetElement<Sprite>("mc_3dModel").MotionEngine;
            }
            else
                LoadingScreen.Instance.HideBarAndCallback(ticket, delegate { ResultScreen.HandleMissionRewards(this, false, ticket.Parent); });

            // Every button stays disabled during the sequence. ShowReward later re-enables the
            // level-up button.
            mc_continueBtn.MouseEnabled = false;
            mc_replayBtn.MouseEnabled = false;
            mc_groupBtn.MouseEnabled = false;
            mc_regroupBtn.MouseEnabled = false;
            mc_modeBtn.MouseEnabled = false;
            mc_nextBtn.MouseEnabled = false;
            mc_reportBtn.MouseEnabled = false;
            mc_energyMeter.MouseEnabled = false;

            mc_levelUpButton.MouseEnabled = false;
            mc_levelUpButton.Visible = false;

            // play pvp vfx, pvp bg sfx, etc.
            InitPVPContent();

            // delay 1 frame and wait for "FlashItemDatas.xml"
            DeferredCallback.Register(() => InitHeroBadge("mc_stageCapture.heroBadge"), ticket);

            // The reward sequence starts now only if no level-up wave is pending. Clearing
            // processingRewards first keeps this path from being taken again in the same focus-in.
            if (((lastWave == null) || (lastWave.IsProcessing == false)) && processingRewards == true)
            {
                // we are not waiting for any wave 
                processingRewards = false;

                // Handle misc rewards on victories
                LoadingScreen.Instance.HideBarAndCallback(ticket, delegate
                {
                    // Inside the callback, rewards are handed over, then the XP bar and reward
                    // rows are drawn, then the controls and the hero model are set up, and the
                    // input-blocking animation starts last.
                    ResultScreen.HandleMissionRewards(this, true, ticket.Parent);
                    RefreshXpAndBasicRewards();

                    //add controls here
                    InitControls();
                    mc_hero.GetElement<Sprite>("mc_3dModel").SetSceneId(mcProperty?.HeroID);

                    //setup result animantion controls
                    InitVictoryAnimationController();
                    // start play animation;
                    AnimationEnableUIBlocker();          
                });
            }

            // Only a win sets up the ad multiplier offer. A loss hides the foreground, the
            // tap-to-continue button and the level-up button.
            if (_resultScreenArgs.IsWinner == true)
            {
                mc_victoryFG.Visible = true;
                InitIncentivizedMultiplier();
            }
            else
            {
                mc_victoryFG.Visible = false;
                mc_tapToContinueBtn.Visible = false;
                //Hide levelup button when mission fails
                mc_levelUpButton.Visible = false;
            }

            mc_hero.Visible = _resultScreenArgs.IsWinner;
            mc_pulsing.Visible = _resultScreenArgs.IsWinner;

            if (_missionBridge.IsMultiplayerMission(_missionBridge.CurrentSubMission.LevelType))
                PlayAnimation("mc_controlBar", AnimationController.Play, "contents_win_pvp");
            else
                PlayAnimation("mc_controlBar", AnimationController.Play, "anim_idle");

            PlayAnimation("mc_contentbg", AnimationController.Play, "contents_win");
            PlayAnimation("mc_top_win_title", AnimationController.Play, "IN");

            string rankLbl;
            if (!_playerProfileBridge.EnergyEnabled)
            {
                // Without energy, the rank shown comes from the highest DisplayStar among the
                // first five available own champions. Max throws on an empty sequence, so at least
                // one available champion is needed.
                var ownLoadout = _resultScreenArgs.MyTeamList.Where(x => x.IsAvailable).Take(5);
                var highestRank = ownLoadout.Max(x => x.DisplayStar);
                var gpRank = GameUtils.GetRankName(highestRank);
                var gpTier = GameUtils.GetRankTierNum(highestRank);
                rankLbl = string.Format("IDS_RANK_NEW_DISPLAY", gpRank, gpTier);
                mc_bg.GetChildByName<TextBase>("tf_playerRankForNoEnergy").Text = Localization.GetSentenceCaseString(rankLbl);
            }
            else
            {
                // With energy enabled, the player level string ID is built from PlayerLevel, for
                // example IDS_LVL_12.
                rankLbl = $"IDS_LVL_{_playerProfileBridge.PlayerLevel}";
                mc_bg.Visible = true;
                mc_bg.GetElement<TextBase>("mc_btnControls.mc_avatar.tf_lvl").Text = Localization.GetSentenceCaseString(rankLbl);

            }

            // Replay is offered outside the tutorial or in the TSN tutorial. A quality-of-life
            // message is shown only when the bridge returns a set, and one entry is picked at
            // random.
            if (GameUtils.IsTutorial == false || _missionBridge.IsTutorialTSN == true)
            {
                _showReplay = true;
                var msg = _gameplayBridge.GetQualityOfLifeMessageID();
                if (msg != null)
                {
                    mc_qualityPopup.Visible = true;
                    string selectedMessage = msg.RandomPick();
                    mc_bg.GetElement<TextBase>("mc_qualityPopup.mc_titleHolder.mc_titleText.tf_text").StringID = selectedMessage;
                    PlayAnimation("tutorial_shit", AnimationController.Play, "IN");
                }
            }

            bool isFirstWinHistory = false;            
            // Only the first matching text shows the support champion's name, or an empty string
            // when the team has none. Every later match is hidden.
            foreach(TextBase txtfirstwin in GetElements<TextBase>("tf_destinydouble_firstwin")) {

                if (isFirstWinHistory == false) {
                    isFirstWinHistory = true;
                    txtfirstwin.Visible = true;
                    ChampionVO selectedChampion = _resultScreenArgs.TeamList.Find(champion => GameUtils.IsChampionSupport(champion.HeroID));
                    txtfirstwin.Text = selectedChampion == null ? "" : Localization.GetSentenceCaseString(selectedChampion.ChampionName);
                }
                else 
                    txtfirstwin.Visible = false;
            }

            mc_levelUp.Visible = _playerProfileBridge.UnlockSkillTree;

            EventManager.GetInstance().ComputeAndSendElapsedTime("Battle_and_Decision_time");
            // The battle outcome event carries the client version, the fight time in seconds, the
            // last completed level and the mission's log name.
            EventManager.GetInstance().SendNonGameplayEventToDeltaDNA(
                "battleOutcome",
                new PropertyParser()
                    .AddProperty("clientVersion", GameApplication.Instance.Version)
                    .AddProperty("timeTaken", _resultScreenArgs.EndTime.Seconds)
                    .AddProperty("topLevelAchieved", _playerProfileBridge.LastCompletedLevel)
                    .AddProperty("missionName", GameUtils.ComputeMissionLogName(_missionBridge))
                    .GetProperty());
        }

        private void ShowIncentivizedRewards(object param = null)
        {
            // With no XP, no champion XP and no basic rewards there is nothing to scale, so
            // buttons and the blocker are left as they are.
            if (AwardedXP == 0 && ChampionXP == null && BasicRewards.Count == 0)
                return;

            mc_levelUp.Visible = _playerProfileBridge.UnlockSkillTree;
            mc_levelUpButton.Visible = _playerProfileBridge.UnlockSkillTree;
            RemoveBlocker();
            mc_hasDoubledHolder.Visible = true;

            if (mc_adsReplacement.Visible == true)
            {
                PlayAnimation("mc_adsDoublePopup", AnimationController.Play, "OUT", () =>
                {
                    mc_adsReplacement.Visible = false;
                });
            }

            ShowButtonsAnimation();

            // A null multiplier counts as 1. The cast truncates, so 75 XP × 1.5 = 112.5 becomes
            // 112. Amounts are overwritten, so each call multiplies the current values again.
            AwardedXP = (int)(AwardedXP * (IncentivizedMultiplier ?? 1f));
            if (ChampionXP != null) ChampionXP.Amount = (int)(ChampionXP.Amount * (IncentivizedMultiplier ?? 1f));
            for (int i = 0; i < BasicRewards.Count; i++)
            {
                BasicRewards[i].Amount = (int)(BasicRewards[i].Amount * (IncentivizedMultiplier ?? 1f));
            }

            RefreshXpAndBasicRewards();
        }

        private void ShowAdsReplacementRewards(object param = null)
        {
            // Same scaling as the incentivized path, with the ads-replacement multiplier and no
            // early return.
            AwardedXP = (int)(AwardedXP * (AdsReplacementMultiplier ?? 1f));
            if (ChampionXP != null) ChampionXP.Amount = (int)(ChampionXP.Amount * (AdsReplacementMultiplier ?? 1f));
            for (int i = 0; i < BasicRewards.Count; i++)
            {
                BasicRewards[i].Amount = (int)(BasicRewards[i].Amount * (AdsReplacementMultiplier ?? 1f));
            }

            RefreshXpAndBasicRewards();
        }

        /// <summary>
        /// Passed to StartMission on replay. The booster labels are set to x4, and the replacement
        /// badge shows the multiplier, or x1 when none is set.
        /// </summary>
        private void AdsReplacementCallback(bool hasDoubleReward = false)
        {
            this.HasDoubledReward = hasDoubleReward;

            if (HasDoubledReward == true)
            {
                // The scaled rewards are drawn only after the notify window delay, and only when a
                // doubled reward was granted.
                DelayedCall(NOTIFY_WINDOW, _ =>
                {
                    ShowAdsReplacementRewards();
                });
            }

            tf_goldBoosterAmount.Text = "x4";
            tf_xpBoosterAmount.Text = "x4";
            mc_adsReplacement.GetElement<TextBase>("tf_amount").Text = $"x{AdsReplacementMultiplier ?? 1}";
            mc_adsReplacement.Visible = true;
        }

        private void IncentivizeCallback(bool watchedAd = false)
        {
            // Nothing changes unless the ad was watched; then the rewards are scaled after the
            // notify window delay.
            if (watchedAd == true)
            {
                HasDoubledReward = true;

                DelayedCall(NOTIFY_WINDOW, _ =>
                {
                    ShowIncentivizedRewards();
                });
            }
        }

        private void PlayButtonsAnimation(object param = null)
        {
            isButtonAnimationPlaying = true;

            const float speed = 1f;
            const float delayOffset = 0.05f;

            // Left is continue when it shows, else level-up. Outside events, middle is level-up
            // (if visible) with regroup on the right, unless a focused ascension button takes the
            // middle and pushes level-up to the right, or ascension again when level-up is hidden.
            // In events, replay is middle and right stays empty.
            BitmapBase left = mc_continueBtn.Visible ? mc_continueBtn : mc_levelUpButton;
            BitmapBase middle = null;
            BitmapBase right = null;


            if (_missionBridge.CurrentSubMission.IsEvent == false)
            {
                if (!mc_ascensionButton.Visible || mc_ascensionButton.IsFocus == false)
                {
                    middle = mc_levelUpButton.Visible == true ? mc_levelUpButton : middle;
                    right = mc_regroupBtn;
                }
                else
                {
                    middle = mc_ascensionButton.Visible && mc_ascensionButton.IsFocus == true ? mc_ascensionButton : middle;
                    right = mc_levelUpButton.Visible == true ? mc_levelUpButton : middle;
                }
            }
            else
            {
                middle = mc_replayBtn;
            }

            // Next joins only when a right button exists and next is visible, and mode only after
            // next.
            BitmapBase firstRight = right != null ? (mc_nextBtn.Visible ? mc_nextBtn : null) : null;
            BitmapBase secondRight = firstRight != null && mc_modeBtn.Visible ? mc_modeBtn : null;

            // Only the buttons shown are animated, each once (a dictionary takes no null or repeated key).
            var dict = new Dictionary<BitmapBase, object>();
            // TryAdd keeps the first style for a button, so when right falls back to the ascension
            // button already in the middle, its 50% style stays.
            foreach (var (button, style) in new (BitmapBase, object)[]
            {
                ( left, StyleMap.Create(StyleProp.POSITION, new Point { X = 0f - left.Width - 2f, Y = left.Y }) ),
                ( middle, StyleMap.Create(StyleProp.PERCENTAGE, 50) ),
                ( right, StyleMap.Create(StyleProp.PERCENTAGE, middle != null ? 100 : 50) ),
                ( firstRight, StyleMap.Create(StyleProp.POSITION, new Point { X = 0f - (firstRight?.Width ?? 0f) - 2f, Y = firstRight?.Y ?? 0f }) ),
                ( secondRight, StyleMap.Create(StyleProp.POSITION, new Point { X = 0f - (secondRight?.Width ?? 0f) - 2f, Y = secondRight?.Y ?? 0f }) ),
            })
                if (button != null)
                    dict.TryAdd(button, style);

            //Play with highest delay from each left, middle and right group
            float maxDelay = 0f;

            float delay = 0f;

            foreach (var kv in dict)
            {
                // The first tween applies the slot style and makes the button visible. The second
                // slides it from -Width back to its current X; a button at X 300 and 120 wide
                // starts at -120 and eases to 300 over one second.
                var delayedTwMax = TweenLite.To(kv.Key, speed,
                                  new TweenLiteOptions()
                                      .ApplyStyle(kv.Value)
                                      .Delay(delay)
                                      .Visible(true));

                var delayedTw = TweenLite.To(kv.Key, speed,
                                       new TweenLiteOptions()
                                           .X(kv.Key.X)
                                           .Delay(delay)
                                           .OnStart((tween, args) =>
                                           {
                                               //rearrange 3 buttons position (bounce animation)
                                               kv.Key.X = kv.Key.Width * -1;
                                           })
                                           .OnComplete((tween, args) =>
                                           {
                                               if (maxDelay != 0f) return;

                                               isButtonAnimationPlaying = false;

                                               delayedTwMax.Kill();

                                               // After completion the captcha goes first; the
                                               // incentivized offer is checked only when no captcha
                                               // sequence starts.
                                               if (!ShowCaptchaSequence())
                                               {
                                                   if (EnableIncentivizedAsset())
                                                       IncentivizedRespected();
                                               }

                                               // set highlight on levelup button
                                               if (_missionBridge.IsMultiplayerMission(_missionBridge.CurrentSubMission.LevelType))
                                               {
                                                   SetHighlightButton();
                                               }
                                               else
                                               {
                                                   tf_continue.Visible = mc_levelUpButton.Visible == false;
                                               }
                                           })
                                           .Ease(EaseType.QuadOut));

                // Each next button starts 0.05 s later: three buttons get delays of 0, 0.05 and
                // 0.1.
                delay += delayOffset;

                maxDelay = delayedTw.Duration;
            }
        }

        private void PlayRewardAnimation(object param)
        {
            AttachBridge<SoundBridge>()?.PlaySFX("SFXUI_Reward_EXP");
            isExpSFXPlaying = true;
            
            var args = new Core.MessageCallbackArgs(param as object[]);
            var xpSFX = args.Get<Sprite>(0);
            var star = args.Get<Sprite>(1);

            // The XP effect's visibility is flipped, and the star shows its foreground when the
            // effect is now visible and its background otherwise.
            var visibility = xpSFX.Visible = !xpSFX.Visible;

            star.SetChildVisible("fg", visibility);
            star.SetChildVisible("bg", !visibility);
            star.Focusable = true;
        }

        private void PlayHeroAnimation(object param)
        {
            AttachBridge<SoundBridge>()?.PlaySFX("SFXUI_Reward_EXP");

            // The arguments carry the tween at index 0 and the name it plays at index 1.
            var args = new Core.MessageCallbackArgs(param as object[]);
            var tween = args.Get<TweenMax>(0);
            var name = args.Get<string>(1);

            tween.Play(name);
        }

        private void PlayTitleAnimation(object param)
        {
            AttachBridge<SoundBridge>()?.PlaySFX("SFX_LABEL_SHOW");

            var args = new Core.MessageCallbackArgs(param as object[]);
            var tween = args.Get<TweenMax>(0);

            PopVFX(null, tween);
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            // Listeners are cleared before the base focus-out, and the energy handler added in
            // OnFocusIn is removed. VFX and tweens are released, and the button flag is reset for
            // the next focus-in.
            UnregisterFocusedListeners();
            base.OnFocusOut(sender, e);

            _playerProfileBridge.EnergyChanged -= ProfileEnergyChangedHandler;
            ReleaseVFX();
            KillAllTweens();
            isButtonAnimationPlaying = false;
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            // The arena score, hero badge and level-up callback are torn down before the base pop.
            mc_arenaScore.Kill();
            DestroyHeroBadge();
            mc_levelUpPopUp.LevelUpEndCallback = null;
            base.OnPop(sender, e);
        }

        private void RemoveBlocker(object param = null)
        {
            // Deferred so it runs after the current call. It drops the blocker and skip layer,
            // ends reward processing and resets the stage capture through its touch handler, which
            // reads neither argument.
            DeferredCallback.Call(() =>
            {
                mc_inputBlocker.Visible = false;
                mc_skipExp.Visible = false;
                processingRewards = false;
                StageCaptureTouchBeginHandler(null, null);
            });
        }

        #region Event Listners

        private void OnFlushThrobber()
        {
            //If this is power mismatched, prevent the level up button from going to next screen
            if (_gameplayBridge.MissionResult.ShouldLevelUpOptionIgnore)
            {
                LevelUpButtonTouchEndHandler(null, null);
            }
        }

        private void EnergyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            _gameplayBridge.PauseGameplay();
        }

        private void ReplayTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var data = _profileConstraints; // getting latest

            // if energy is 0, disable it
            int replayCost = (_missionBridge.GetRequiredEnergy(data, out var energyCost) && false) ? energyCost : 0;

            if (_playerProfileBridge.Energy < replayCost)
            {
                // Replay requires <replayCost>, but you don't have enough energy.
                var meter = mc_bg.GetElement<MenuBase>("mc_topPanel");

                // Without enough energy, the energy bar animation plays and then returns to idle.
                meter.PlayAnimation("mc_numberAnimation", AnimationController.Play, AnimationSet.ENERGY_BAR, () =>
                {
                        meter.PlayAnimation("mc_numberAnimation", AnimationController.Idle);
                });
            }
            else
            {
                // On replay, AdsReplacementCallback goes to StartMission. Review time is reported
                // and loading time starts timing.
                _missionBridge.StartMission(_missionBridge.CurrentSubMission, _profileConstraints, true, AdsReplacementCallback);

                EventManager.GetInstance().ComputeAndSendElapsedTime("REVIEW_TIME");
                EventManager.GetInstance().StartTimer("LOADING_TIME");
            }
        }

        private void GroupReplayTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Group replay compares energy with the fixed group cost, and the mission start is
            // deferred with the same characters and the right summon slot.
            if (_playerProfileBridge.Energy < PlayerProfileAccessor.GroupReplayEnergyCost)
            {
                mc_bg.GetElement<MenuBase>("mc_topPanel").PlayAnimation("mc_numberAnimation", AnimationController.Play, AnimationSet.ENERGY_BAR);
            }
            else
            {
                DeferredCallback.Register(() => _missionBridge.StartMissionWithSameCharacters(_missionBridge.CurrentSubMission, GameUtils.ReturnRightSummonSlot(_profileConstraints), ReplayLevelCallback));
                
                EventManager.GetInstance().ComputeAndSendElapsedTime("REVIEW_TIME");
                EventManager.GetInstance().StartTimer("LOADING_TIME");
            }
        }

        private void RegroupTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Tweens and focused listeners are released.
            KillAllTweens();

            UnregisterFocusedListeners();
        }

        private void NextTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            EventManager.GetInstance().ComputeAndSendElapsedTime("REVIEW_TIME");
            EventManager.GetInstance().StartTimer("LOADING_TIME");
            // This momentum timer is the one the arena score callback reports in OnFocusIn.
            EventManager.GetInstance().StartTimer("Momentum_PlayToNextMission_AND_PvpMissionTime");
        }

        private void ModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void MainMenuTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // With the PvP result cleared, a later OnFocusIn takes the -1 arena branch unless a
            // new result is set.
            _missionBridge.PvpMissionResult = null;
            // The main menu is the hub's: the hub level loads, and its root shows it.
            _gameplayBridge.LoadHUB();
        }

        private void RewardsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            VictoryRewardItem rewardItem = e.DisplayItem as VictoryRewardItem;
            rewardItem.HandlePopUp();
        }

        private void ReportTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // StatReport is pushed with this screen's result arguments, and it reads the battle
            // report from them.
            Root.PopUpStack.Push(typeof(StatReport), _resultScreenArgs);
        }

        private void ShowReward(object param = null)
        {
            // Level-up and skip become tappable once rewards show.
            mc_levelUpButton.MouseEnabled = true;
            mc_skipExp.MouseEnabled = true;
            showButtonAnimation = true;

            // Ignore if there is dialog that still under processing using system priority queue
            if (AlertDialogProcessing)
            {
                LevelUpEndHandler(mc_levelUpButton, null);
            }

            // clear crowd in stage
            foreach (var item in GetElements<BitmapBase>("mc_stageCapture.mc_ingameHeroPackage.mc_crowd").ToList())
                item.RemoveFromParent();

            ShowButtonsAnimation(param as EventArgs);

            // This runs whether or not the dialog branch above already called it. The team is
            // destroyed before gameplay stops.
            LevelUpEndHandler(mc_levelUpButton, null);
            DestroyTeam();
            _gameplayBridge.StopGameplay();
        }

        private void ShowTapToContinue(object obj = null)
        {
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            ShowTapToContinue();
            // A stage tap runs the whole skip path: title, level-up, then the button animation.
            isSomeWhereElseTouched = false;
            TitleClickedHandler(null, null);
            LevelUpButtonTouchEndHandler(mc_levelUpButton, null);
            ShowButtonsAnimation();
        }

        private void OnArenaScoreCallback(int score)
        {
            // A zero change plays nothing. Any other change plays the sound, then "win" for a gain
            // and "lost" for a loss.
            if (score == 0)
                return;

            AttachBridge<SoundBridge>()?.PlaySFX("SFX_UI_PVP_ARENA_ADD");
            
            if (score > 0)
                mc_arenaScore.PlayAnimation("mc_arenaScore", AnimationController.Play, "win");
            else
                mc_arenaScore.PlayAnimation("mc_arenaScore", AnimationController.Play, "lost");
        }

        private void ShowLevelUp(object param = null)
        {
            // The loading screen is hidden and tokened only when XP was awarded, and this happens
            // before the badge checks below can return.
            if (AwardedXP > 0)
            {
                LoadingScreen.Instance.HideLoadingScreen();
                LoadingScreen.Instance.Token = "BattleResult_LevelUp";
            }
            
            bool wasSkillTreeLocked = mc_levelUp.Visible == false;
            int currentLevel = _playerProfileBridge.PlayerLevel;

            var loadedHeroBadgeData = mc_HeroBadge.HeroBadgeData;
            if ((loadedHeroBadgeData == null) || (mcProperty == null))
                return;

            // The previous level is rebuilt from the XP before this award. With energy, only a
            // rise counts as a level-up, and without it any change counts: 11 to 12 counts in both
            // modes, 12 to 11 only without energy.
            int prevLevel = HeroBadge.CalculateHeroLevel(mcProperty.XP - AwardedXP, loadedHeroBadgeData.RankLevel, loadedHeroBadgeData.CultivationLevel);
            bool leveledUp = _playerProfileBridge.EnergyEnabled ? currentLevel > prevLevel : currentLevel != prevLevel;
            
            mc_levelUpPopUp.Init(currentLevel, prevLevel, _playerProfileBridge.TotalXP, AwardedXP, this, wasSkillTreeLocked, leveledUp);
            mc_levelUpPopUp.Show();


            // The profile is saved without awaiting, and only for an energy-mode level-up.
            if (leveledUp && _playerProfileBridge.EnergyEnabled)
                _ = Root.Profile.SaveAsync(System.Threading.CancellationToken.None);

            mc_levelUp.Visible = _playerProfileBridge.UnlockSkillTree;
            mc_levelUpButton.Visible = _playerProfileBridge.UnlockSkillTree;
        }

        private void ReplayLevel(object param = null)
        {
            _gameplayBridge.PauseGameplay();

            _gameplayBridge.ReplayLevel(ReplayLevelCallback);
        }

        private void SetTimer()
        {
            // A tween with no target acts as the auto-replay countdown, and OnTimerUpdateHandler
            // checks its time on each update.
            tick_timer = TweenLite.To(null, TIMER_DURATION, new TweenLiteOptions());
            tick_timer.OnUpdateParam = false;
            tick_timer.OnUpdate = OnTimerUpdateHandler;
        }

        private void OnTimerUpdateHandler(ITween tween, object param)
        {
            DestroyHeroBadge();

            // From one second before the end, the boost offer is withdrawn. If TIMER_DURATION were
            // 10, this begins at 9 and the replay starts at 10.
            if (((TweenLite)tween).CurrentTime >= TIMER_DURATION - 1)
            {
                mc_endBoostBtn.Visible = false;
                // _isBoostAvailable is read before it is cleared, so continue shows only if a boost
                // was available.
                mc_continueBtn.Visible = _isBoostAvailable;

                _isBoostAvailable = false;
            }

            if (((TweenLite)tween).CurrentTime >= TIMER_DURATION)
            {
                // The tween is killed before the replay, so the mission is started once.
                ((TweenLite)tween).Kill();

                _gameplayBridge.ReplayLevel(ReplayLevelCallback);
            }
        }

        public void ShowStopAlert(PopUpAnswerHandler callback)
        {
            GenericAlert.Instance.Alert(new PopUpArgs { MessageStrID = "IDS_AUTOREPLAY_STOP", ShowConfirmButton = true, ShowCancelButton = true, Callback = callback });
        }

        private void StopConfirmationHandler(object sender, PopUpAnswer args)
        {
            // Confirm stops auto-replay and hides its count; any other answer resumes the
            // countdown.
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                tf_autoReplayTime.Visible = false;
                tick_timer?.Kill();
            }
            else
            {
                tick_timer.Resume();
            }
        }
        #endregion

        #region IVFXPlayable
        public async void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
            // Without a VFX manager set, nothing plays. A manager passed in overrides the
            // property.
            if (VfxManager == null)
                return;

            if (vfxManager == null)
                vfxManager = VfxManager;

            VFX vfxInstance = vfxManager.GetInstance(filename);

            if (vfxInstance != null)
            {
                mc_vfxHolder.MouseEnabled = false;
                mc_vfxHolder.AddChild(vfxInstance);
                // The camera is set to fixed values on each play, and the holder stops taking
                // mouse input while the effect runs.
                mc_vfxHolder.Camera.SetPosition(-432.5f*0.8f, -294.0f, -624.5f); //animation editor default value
                mc_vfxHolder.Camera.SetFOV(23.7f);

                vfxInstance.SetPosition(posX, posY);
                vfxInstance.SetRotation(-rotationX, rotationY); //3ddesignrotation sets y in the opposite direction 
                vfxInstance.Z = 0f;
                vfxInstance.UniformScale = scale;
                // After one full play, the instance leaves the holder and goes back to its
                // manager, so each call returns its own instance.
                await vfxInstance.TraceUntilFinish(); // Playing once

                mc_vfxHolder.RemoveChild(vfxInstance);
                vfxManager.ReleaseInstance(vfxInstance);
            }
        }

        public void ReleaseVFX()
        {
            // Deferred. Each tracked instance is removed and returned, and the holder's mouse
            // input, which PlayVFX turns off, is turned back on.
            DeferredCallback.Register(() =>
            {
                for (int index = 0; index < list_vfxInstances.Count; index++)
                {
                    mc_vfxHolder.RemoveChild(list_vfxInstances[index]);
                    VfxManager.ReleaseInstance(list_vfxInstances[index]);
                }
                mc_vfxHolder.MouseEnabled = true;
            });
        }

        public void IncreaseBaseRewards(float multiplier)
        {
            for (int i = 0; i < BasicRewards.Count; i++)
            {
                // Amounts are scaled in place and truncated: 25 × 1.5 = 37.5 becomes 37.
                BasicRewards[i].Amount = (int)(BasicRewards[i].Amount * multiplier);
            }
        }
        #endregion

        private void PlayExpAnimation(VictoryRewardChampionItem item, float xpFrom, float xpTo, int delay = 0)
        {
            // delay counts frame steps: 0 runs now, and 3 waits 3 × DELTA_TIME before the bar
            // starts.
            if (delay == 0)
            {
                item.InitExp(xpFrom, delay);
                item.IncrementExp(xpTo);
            }
            else
            {
                DelayedCall(delay * Time.DELTA_TIME, _ =>
                {
                    item.InitExp(xpFrom, delay);
                    item.IncrementExp(xpTo);
                });
            }
        }

        private void RefreshXpAndBasicRewards()
        {
            LevelRewardData championXp = ChampionXP;
            if (championXp != null)
            {
                // The champion is looked up by type first, then by ID. If neither matches,
                // returning here also skips the basic reward rows below.
                var item = GetChampionById(TeamLoadout, championXp.type) ?? GetChampionById(TeamLoadout, championXp.Id);

                if (item == null)
                    return;

                if (item.IsSummonedChampion)
                {
                    // A summoned champion uses the general item. After the delay, its bar counts
                    // from XP minus the award up to the current XP, for example 1200 XP with a 300
                    // award runs from 900 to 1200.
                    mc_generalItem.PlayAnimation("mc_xpLeft", AnimationController.Play, "IN");
                    mc_generalItem.mc_xpRight.PlayAnimation("mc_xpRight", AnimationController.Play, "IN");
                    DelayedCall(1, _ =>
                    {
                        mc_generalItem.InitExp(item.XP - championXp.Amount, 0);
                        mc_generalItem.IncrementExp(item.XP);
                        isPlayingIncrementalExp = true;
                    });
                }
                else
                {
                    // For other champions, texts are hidden and the bar and level-up motion is
                    // paused until the delayed callback decides what to play.
                    foreach (Textfield text in item.GetChildren().OfType<Textfield>().Concat(item.GetElement<Sprite>("mc_progressBar").GetChildren().OfType<Textfield>()))
                        text.Visible = false;

                    item.mc_progressBar.MotionEngine.SetPaused(true);
                    item.GetElement<Sprite>("mc_progressBar.mc_default_Bar.mc_material_FG").MotionEngine.SetPaused(true);
                    item.GetElement<Sprite>("mc_progressBar.mc_default_Bar.mc_material_BG").MotionEngine.SetPaused(true);
                    item.GetElement<Sprite>("mc_gfx_LevelUp").MotionEngine.SetPaused(true);

                    DelayedCall(0, _ =>
                    {
                        // An award at least as large as the XP needed for the next level takes the
                        // level-up path, for example 300 ≥ 250. The label shows, the bar resumes
                        // after 0.55 s, and the label hides when the effect finishes.
                        // hasChampionLeveledUp is set at once, before that delay.
                        if (championXp.Amount >= item.XPRequiredToNextLevel)
                        {
                            DelayedCall(0.55f, _ =>
                            {
                                item.mc_progressBar.MotionEngine.SetPaused(false);
                                item.GetElement<Sprite>("mc_progressBar.mc_default_Bar.mc_material_FG").MotionEngine.SetPaused(false);
                                item.GetElement<Sprite>("mc_progressBar.mc_default_Bar.mc_material_BG").MotionEngine.SetPaused(false);
                                item.GetElement<Sprite>("mc_gfx_LevelUp").MotionEngine.SetPaused(false);

                                tf_levelUp.SetVisible(true);

                                Core.MessageCallbackArgs levelUpArgs = Core.MessageCallbackArgs.GetInstance();
                                levelUpArgs.AppendArgument(tf_levelUp, "tf_levelUp");

                                item.mc_spritesContainer.PlayAnimation(AnimationController.Play);
                                item.mc_progressBar.PlayAnimation(AnimationController.Play);
                                item.mc_gfx_LevelUp.PlayAnimation(AnimationController.Play, () =>
                                {
                                    tf_levelUp.SetVisible(false);
                                }, levelUpArgs);
                                PlayExpAnimation(item, item.XP - championXp.Amount, item.XP);
                            });
                            hasChampionLeveledUp = true;
                        }
                        else
                        {
                            PlayExpAnimation(item, item.XP - championXp.Amount, item.XP);       
                        }
                    });
                }
                seek = 0;
            }

            // The i-th reward fills the i-th child of the overview, so there must be at least as
            // many children as rewards.
            for (var i = 0; i < BasicRewards.Count; i++)
            {
                RewardVO data = _inventoryBridge.BuildRewardVO(BasicRewards[i]);

                VictoryRewardItem item = mg_overviewContent.GetChild<VictoryRewardItem>(i);

                LevelRewardData itemData = BasicRewards[i];
                mg_overviewContent.SetVisible(true);
                mg_overviewContent.Focusable = true;
                item.Init(data);
            }
        }

        private void StageCaptureTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // In PvP mode the arena sound plays again and the hero and particle intros restart,
            // with both the win and lose animation values reset to zero.
            if (isPVPmodeActive)
            {
                PlayArenaVictorySFX();
                mc_HeroAnimator.PlayAnimation("root", AnimationController.Play, "IN2");
                mc_ParticleBG.PlayAnimation("root", AnimationController.Play, "IN");
                mc_HeroAnimator.SetAnimationInitialValue(true, 0.0f);
                mc_HeroAnimator.SetAnimationInitialValue(false, 0.0f); // lose
            }

            // Double sure to release focus for stage capture if ShowIncentivized Can not be triggered somehow.
            mc_stageCapture.Focusable = false;
        }

        private void LevelUpEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // in case for after this callback by skip all steps
            if (mc_levelUpPopUp != null)
            {
                // The callback is cleared so the pop-up does not call it again after a skip, and
                // the mission list is then requested.
                mc_levelUpPopUp.LevelUpEndCallback = null;
            }

            _missionBridge.RequestPlayableMissionList();
        }

        public override void OnBackKeyPress()
        {
            // The back key only plays an error sound; it does not leave this screen.
            AttachBridge<SoundBridge>()?.PlaySFX("SFX_UI_ERROR");
        }
    }
}
