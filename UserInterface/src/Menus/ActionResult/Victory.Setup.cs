using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.ActionResult
{
    /// <summary>
    /// The victory screen's own steps that its first half names: its flags, the hero badge, the
    /// team's icons, the controls' handlers and the order its animation runs in.
    /// </summary>
    public partial class Victory
    {
        /// <summary>
        /// Seconds a doubled reward waits before it is shown.
        /// </summary>
        private const float NOTIFY_WINDOW = 1f;

        /// <summary>
        /// Seconds the auto-replay timer runs.
        /// </summary>
        private const float TIMER_DURATION = 10f;

        /// <summary>
        /// Seconds from the focus to the level-up, and from the level-up to the rewards and buttons.
        /// </summary>
        private const float LEVEL_UP_DELAY = 0.5f;
        private const float REWARD_DELAY = 0.5f;

        private bool processingRewards;
        private ListView rewardList;
        private MotionEngine motionEngine;
        private bool isButtonAnimationPlaying;
        private bool isSomeWhereElseTouched;
        private bool hasChampionLeveledUp;
        private bool isPlayingIncrementalExp;
        private bool _isBoostAvailable;
        private int seek;
        private HeroBadge mc_HeroBadge;

        /// <summary>
        /// Whether the one-time filling of the team's icons has been done.
        /// </summary>
        private bool Victory_additionalInit;

        /// <summary>
        /// Whether the fight was an online multiplayer one.
        /// </summary>
        private bool isMultiOnline
        {
            get { return _resultScreenArgs != null && _resultScreenArgs.IsMultiPlayer; }
        }

        /// <summary>
        /// Whether the mission is a player-against-player one.
        /// </summary>
        private bool isPVPmodeActive
        {
            get { return _missionBridge.IsMultiplayerMission(_missionBridge.CurrentSubMission.LevelType); }
        }

        /// <summary>
        /// Whether the end boost (the rewards' multiplier) can still be taken.
        /// </summary>
        private bool isBoostAvailable
        {
            get { return _isBoostAvailable; }
        }

        /// <summary>
        /// The main character: the team's leader.
        /// </summary>
        private ChampionVO mcProperty
        {
            get { return TeamLoadout?.FirstOrDefault(); }
        }

        /// <summary>
        /// The team the mission was started with (its heroes' unique ids).
        /// </summary>
        private List<int> _profileConstraints
        {
            get { return Root?.Profile?.PreMissionState?.CurrentTeam; }
        }

        /// <summary>
        /// Whether a dialog shows over the screen (a pop-up on the root's pop-up stack).
        /// </summary>
        private bool AlertDialogProcessing
        {
            get { return Root?.PopUpStack?.Top != null; }
        }

        /// <summary>
        /// The fight's result the screen shows.
        /// </summary>
        internal ResultScreenParams ResultScreenArgs
        {
            get { return _resultScreenArgs; }
        }

        /// <summary>
        /// Each text takes its string id.
        /// </summary>
        private void SetLocalizedStringsFromID(params KeyValuePair<TextBase, string>[] texts)
        {
            foreach (KeyValuePair<TextBase, string> text in texts)
                text.Key.StringID = text.Value;
        }

        /// <summary>
        /// The hero badge at that path shows the main character.
        /// </summary>
        private void InitHeroBadge(string path)
        {
            mc_HeroBadge = GetElement<HeroBadge>(path);
            mc_HeroBadge?.InitHeroBadge(mcProperty, -1, -1, false);
        }

        /// <summary>
        /// The hero badge shows no hero any more.
        /// </summary>
        private void DestroyHeroBadge()
        {
            mc_HeroBadge?.InitHeroBadge(null, -1, -1, false);
        }

        /// <summary>
        /// The team's icons, one a hero, the leader's in the general item; done once.
        /// </summary>
        private void FillChampionIcon()
        {
            if (TeamLoadout == null)
                return;
            mc_generalItem.ChampionVO = mcProperty;
            for (int i = 0; i < TeamLoadout.Count; i++)
                mc_championHolder.GetChild<VictoryRewardChampionItem>(i).ChampionVO = TeamLoadout[i];
            Victory_additionalInit = true;
        }

        /// <summary>
        /// The team's icon showing the hero of that id (null when no hero of the team has it).
        /// </summary>
        private VictoryRewardChampionItem GetChampionById(List<ChampionVO> team, string heroId)
        {
            int index = team == null || heroId == null ? -1 : team.FindIndex(champion => champion.HeroID == heroId);
            return index < 0 ? null : mc_championHolder.GetChild<VictoryRewardChampionItem>(index);
        }

        /// <summary>
        /// The best record the team holds, in its tooltip.
        /// </summary>
        private void ProcessBestRecord()
        {
            mc_bestRecord.RefreshData(_resultScreenArgs.TeamList, LocalizationManager.GetString("IDS_STATIC_TEXT_VICTORY_SAMEGAME_TOOLTIP_BEST"));
            mc_bestRecord.Show();
        }

        private void PlayArenaVictorySFX()
        {
            AttachBridge<SoundBridge>()?.PlaySFX("SFX_UI_PVP_ARENA_VICTORY");
        }

        /// <summary>
        /// The fight's length, as minutes and seconds.
        /// </summary>
        private void InitResultTime(float seconds)
        {
            tf_endTime.Text = TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss");
        }

        /// <summary>
        /// The arena's holder shows for a player-against-player mission only, with its sound.
        /// </summary>
        private void InitPVPContent()
        {
            mc_pvpHolder.Visible = isPVPmodeActive;
            if (isPVPmodeActive)
                PlayArenaVictorySFX();
        }

        /// <summary>
        /// The end boost is offered when the rewards have a multiplier, which its amounts show.
        /// </summary>
        private void InitIncentivizedMultiplier()
        {
            _isBoostAvailable = IncentivizedMultiplier.HasValue;
            mc_endBoostBtn.Visible = _isBoostAvailable;
            tf_xpBoosterAmount.Text = $"x{IncentivizedMultiplier ?? 1}";
            tf_goldBoosterAmount.Text = $"x{IncentivizedMultiplier ?? 1}";
        }

        /// <summary>
        /// Once the rewards are shown, the buttons come in (touchable), unless they are coming already.
        /// </summary>
        private void ShowButtonsAnimation(EventArgs e = null)
        {
            if (!showButtonAnimation || isButtonAnimationPlaying)
                return;
            foreach (BitmapBase button in new[] { mc_continueBtn, mc_replayBtn, mc_groupBtn, mc_regroupBtn, mc_modeBtn, mc_nextBtn, mc_reportBtn, mc_energyMeter })
                button.MouseEnabled = true;
            PlayButtonsAnimation();
        }

        private void KillAllTweens()
        {
            list_tween?.ForEach(tween => tween.Kill());
            list_tween?.Clear();
            tick_timer?.Kill();
        }

        /// <summary>
        /// The pop effect (that file's, else the title's) where the tween's target is.
        /// </summary>
        private void PopVFX(string filename, TweenMax tween)
        {
            PlayVFX(filename ?? "TitlePop", tween?.Target?.X ?? 0f, tween?.Target?.Y ?? 0f, 100f, 0f, 0f);
        }

        /// <summary>
        /// The level-up button closes the level-up pop-up.
        /// </summary>
        private void LevelUpButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            mc_levelUpPopUp.Hide();
        }

        /// <summary>
        /// A tap on the title shows it whole.
        /// </summary>
        private void TitleClickedHandler(object sender, TouchEventArgs touchEvent)
        {
            mc_titleHolder.Visible = true;
            mc_titleHolder.MotionEngine.SetPaused(true);
        }

        /// <summary>
        /// The team's models leave the stage.
        /// </summary>
        private void DestroyTeam()
        {
            mc_stageCapture.GetElement<Sprite>("mc_ingameHeroPackage").RemoveAllChildren();
        }

        /// <summary>
        /// The energy meter shows the energy the player has now.
        /// </summary>
        private void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs e)
        {
            mc_energyMeter.GetElement<TextBase>("tf_amount").Text = _playerProfileBridge.Energy.ToString();
        }

        /// <summary>
        /// Each control listens to the touches it answers.
        /// </summary>
        private void InitControls()
        {
            mc_continueBtn.TouchEnd -= MainMenuTouchEndHandler;
            mc_continueBtn.TouchEnd += MainMenuTouchEndHandler;
            mc_tapToContinueBtn.TouchEnd -= MainMenuTouchEndHandler;
            mc_tapToContinueBtn.TouchEnd += MainMenuTouchEndHandler;
            mc_replayBtn.TouchEnd -= ReplayTouchEndHandler;
            mc_replayBtn.TouchEnd += ReplayTouchEndHandler;
            mc_groupBtn.TouchEnd -= GroupReplayTouchEndHandler;
            mc_groupBtn.TouchEnd += GroupReplayTouchEndHandler;
            mc_regroupBtn.TouchEnd -= RegroupTouchEndHandler;
            mc_regroupBtn.TouchEnd += RegroupTouchEndHandler;
            mc_nextBtn.TouchEnd -= NextTouchEndHandler;
            mc_nextBtn.TouchEnd += NextTouchEndHandler;
            mc_modeBtn.TouchEnd -= ModeTouchEndHandler;
            mc_modeBtn.TouchEnd += ModeTouchEndHandler;
            mc_reportBtn.TouchEnd -= ReportTouchEndHandler;
            mc_reportBtn.TouchEnd += ReportTouchEndHandler;
            mc_energyMeter.TouchEnd -= EnergyTouchEndHandler;
            mc_energyMeter.TouchEnd += EnergyTouchEndHandler;
            mc_levelUpButton.TouchEnd -= LevelUpButtonTouchEndHandler;
            mc_levelUpButton.TouchEnd += LevelUpButtonTouchEndHandler;
            mc_stageCapture.TouchBegin -= StageCaptureTouchBeginHandler;
            mc_stageCapture.TouchBegin += StageCaptureTouchBeginHandler;
            mc_stageCapture.TouchEnd -= StageTouchEndHandler;
            mc_stageCapture.TouchEnd += StageTouchEndHandler;
            mc_titleHolder.TouchEnd -= TitleClickedHandler;
            mc_titleHolder.TouchEnd += TitleClickedHandler;
            // The reward list's items, where the screen holds a list.
            if (rewardList != null)
            {
                rewardList.ItemTap -= RewardsItemTapHandler;
                rewardList.ItemTap += RewardsItemTapHandler;
            }
        }

        /// <summary>
        /// The victory's steps, in order: the level-up, then the rewards and the buttons.
        /// </summary>
        private void InitVictoryAnimationController()
        {
            DelayedCall(LEVEL_UP_DELAY, ShowLevelUp);
            DelayedCall(LEVEL_UP_DELAY + REWARD_DELAY, ShowReward);
            DelayedCall(LEVEL_UP_DELAY + REWARD_DELAY, RemoveBlocker);
        }

        /// <summary>
        /// Input is blocked while the victory's steps run.
        /// </summary>
        private void AnimationEnableUIBlocker()
        {
            mc_inputBlocker.Visible = true;
        }

        /// <summary>
        /// The level-up button shows highlighted (it takes the focus).
        /// </summary>
        private void SetHighlightButton()
        {
            mc_levelUpButton.Focusable = true;
            mc_levelUpButton.PlayAnimation(AnimationController.Play);
        }

        /// <summary>
        /// The captcha the result asks for, on the pop-up stack; false when it asks for none.
        /// </summary>
        private bool ShowCaptchaSequence()
        {
            if (_captchaResult == null)
                return false;
            Root.PopUpStack.Push(typeof(CaptchaPopUp), _captchaResult);
            return true;
        }

        /// <summary>
        /// Whether the end boost is to be offered: available and not taken yet.
        /// </summary>
        private bool EnableIncentivizedAsset()
        {
            return _isBoostAvailable && !HasDoubledReward;
        }

        /// <summary>
        /// The end boost's button is offered.
        /// </summary>
        private void IncentivizedRespected()
        {
            mc_endBoostBtn.Visible = true;
            mc_endBoostBtn.MouseEnabled = true;
        }

        /// <summary>
        /// The mission started again: its fight level loads.
        /// </summary>
        private void ReplayLevelCallback(StartMissionResult result)
        {
            if (!result.ServerError && result.strMission != null)
                GameManager.GameplayManager.LoadLevel(result.strMission);
        }
    }
}
