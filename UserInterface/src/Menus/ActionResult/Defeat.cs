/*
 * Runs the defeat result screen. Init looks up the child assets and picks the title and the
 * quest-chain end-time text from the ResultScreenParams in Data. OnPush resets the oversized title
 * scales and hides the replay UI, and OnFocusIn either pushes a captcha popup whose finish
 * callback calls egq or calls egq at once. RefreshData works out whether the player is out of
 * energy and starts a one-second countdown that ends in ReplayLevel. The touch handlers and
 * ReplayLevel share _resultScreenArgs, outOfEnergy and tick_timer, and VFX instances are collected
 * in one list that ReleaseVFX frees on push, focus-out, replay and destroy.
 */
namespace UserInterface.Menus.ActionResult
{
    using System;
    using System.Collections.Generic;
    using Game;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Media;
    using Ixtarex.Engine.UI.VFX;
    using Ixtarex.Util.Json;
    using UserInterface.Bridges.Gameplay;
    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Components;
    using UserInterface.Controls.CommonMisc;
    using UserInterface.Controls.GenericAlert;
    using UserInterface.Utilities;
    using Game.Tracking;
    using static Ixtarex.Engine.UI.Animation.Tween;
    using PlayerProfileBridge = Bridges.PlayerProfile.PlayerProfileBridge;

    internal partial class Defeat : MenuBase, IVFXPlayable
    {
        public VFXManager VfxManager
        {
            set
            {
            }
        }

        public string MissionName
        {
            set
            {
            }
        }

        public bool TouchBeginInMenu
        {
            set
            {
            }
        }

        private GameplayBridge _gameplayBridge;
        private PlayerProfileBridge _playerProfile;
        /// <summary>
        /// Set from Data in Init and read by nearly every handler afterwards. OnPush, OnFocusIn and
        /// the touch handlers dereference it directly, so those paths expect Data to carry a
        /// ResultScreenParams.
        /// </summary>
        private ResultScreenParams _resultScreenArgs;
        private CaptchaPopUpParam _captchaResult;

        /// <summary>
        /// The number the countdown text shows next. It is post-decremented on each tick, so it
        /// falls by one per second.
        /// </summary>
        private int secondsToReplay;
        /// <summary>
        /// The repeating one-second call started by RefreshData. ReplayLevel and OnFocusOut stop
        /// it, so its completion cannot start a second replay.
        /// </summary>
        private TweenLite tick_timer;

        /// <summary>
        /// True only when RefreshData found neither infinite energy nor enough energy for the
        /// mission. It sends EnergyTouchEndHandler to the store or purchase branch, and in Init it
        /// hides the tip.
        /// </summary>
        private bool outOfEnergy;

        private Sprite mc_inputBlocker;
        private Sprite mc_buttonHolder;
        private Sprite mc_titleHolder;
        private TextBase tf_defeat;
        private TextBase tf_missionName;
        private TextBase tf_defeatDeco;
        private Sprite mc_decotitleHolder;
        private TextBase tf_decoDefeat;
        private TextBase tf_decoMissionName;
        private Sprite mc_tipHolder;
        private TextBase tf_tipLabel;
        private TextBase tf_tip;

        private Controls.ArenaScore mc_arenaScore;

        private TextBase tf_continue;
        private WorldDisplay mc_vfxHolder;
        /// <summary>
        /// Every VFX that PlayVFX has loaded, so that ReleaseVFX can release them together. It
        /// stays null until Init runs, and ReleaseVFX checks for that.
        /// </summary>
        private List<VFX> list_vfxInstances;

        private TextBase tf_endTime;
        private TextBase tf_autoReplayTime;

        /// <summary>
        /// Caches both bridge singletons before Init, because the focus listeners and handlers use
        /// these fields rather than looking the instances up again.
        /// </summary>
        public Defeat()
        {
            this._gameplayBridge = GameplayBridge.Instance;
            this._playerProfile = PlayerProfileBridge.Instance;
        }

        protected override void Init()
        {
            // Looked up only while the field is null, so a blocker kept from an earlier Init is
            // reused instead of looked up again. It always starts hidden and inactive.
            if (this.mc_inputBlocker == null)
            {
                this.mc_inputBlocker = this.GetChildAsset<Sprite>("mcInputBlocker", false);
                this.mc_inputBlocker.VisibilityFlag = false;
                this.mc_inputBlocker.SetActive(false);
            }

            this.mc_buttonHolder = this.GetChildAsset<Sprite>("mc_buttonHolder", false);
            this.mc_titleHolder = this.GetChildAsset<Sprite>("mc_titleHolder", false);
            this.tf_defeat = this.GetChildAsset<TextBase>("tf_defeat");
            this.tf_missionName = this.GetChildAsset<TextBase>("tf_missionName");
            this.tf_defeatDeco = this.GetChildAsset<TextBase>("tf_defeatDeco");
            this.mc_decotitleHolder = this.GetChildAsset<Sprite>("mc_decotitleholder", false);
            this.tf_decoDefeat = this.GetChildAsset<TextBase>("tf_decoDefeat");
            this.tf_decoMissionName = this.GetChildAsset<TextBase>("tf_decoMissionName");

            this.mc_tipHolder = this.GetChildAsset<Sprite>("mc_tipHolder", false);
            this.tf_tipLabel = this.GetChildAsset<TextBase>("tf_tipLabel", false);
            this.tf_tip = this.GetChildAsset<TextBase>("tf_tip", false);

            // The arena score control is found under the child name "mcArenaRanking", which
            // differs from the field's name.
            this.mc_arenaScore = this.GetChildAsset<Controls.ArenaScore>("mcArenaRanking", false);

            this.mc_vfxHolder = this.GetChildAsset<WorldDisplay>("mc_vfxholder");
            this.mc_vfxHolder.VisibilityFlag = false;
            this.tf_endTime = this.GetChildAsset<TextBase>("tfEndTime");
            this.tf_autoReplayTime = this.GetChildAsset<TextBase>("tfAutoReplayTime");
            this.list_vfxInstances = new List<VFX>();
            // The VFX holder starts hidden and only becomes visible in OnFocusIn. This setting
            // keeps it off while modal windows are shown.
            this.mc_vfxHolder.EnableForModalWindows = false;

            this._resultScreenArgs = this.Data as ResultScreenParams;

            if (this._resultScreenArgs != null)
            {
                var questChainVo = GameplayBridge.Instance.CurrentQuestChain;
                if (questChainVo != null)
                {
                    // Seconds left in the current quest chain's cycle by server time. For example,
                    // a cycle end of 5000 with a server time of 1400 gives 3600; zero or less
                    // hides the text.
                    double endTime = questChainVo.cycleFinishTimeInSeconds - this._gameplayBridge.ServerCurrentTime;
                    this.tf_endTime.Visibility = endTime > 0;
                    if (endTime > 0)
                    {
                        DateTime resultTime = DateTime.Now.AddSeconds(endTime);
                        // The text shows only when the value that epg.gw returns for the local end
                        // moment is later than that moment; otherwise tf_endTime is hidden.
                        DateTime midNightTime = epg.gw(resultTime);
                        if (midNightTime > resultTime)
                        {
                            // The cast drops any fraction, so 3600.7 seconds is formatted as 3600.
                            // The singular message is used only when the formatted text is exactly
                            // "1", and every "0" in the message is replaced.
                            string endTimeText = MiscUtils.GetEndTimeText((int)endTime);
                            if (endTimeText == "1")
                            {
                                this.tf_endTime.HtmlText = lp.ep.gb("UI_END_TIME_MESSAGE_SINGULAR").Replace("0", endTimeText);
                            }
                            else
                            {
                                this.tf_endTime.HtmlText = lp.ep.gb("UI_END_TIME_MESSAGE_PLURAL").Replace("0", endTimeText);
                            }
                        }
                        else
                        {
                            this.tf_endTime.Visibility = false;
                        }
                    }
                }

                // Only the first matching case sets the title: disconnect, then dynamic event,
                // then arena, then the plain defeat. The plain defeat is the only case that shows
                // the auto-replay countdown.
                if (this._resultScreenArgs.DidMultiplayerDisconnect)
                {
                    this.tf_defeat.Text = lp.ep.gb("UI_WIN_DISCONNECT_TITLE");
                    this.tf_autoReplayTime.VisibilityFlag = false;
                }
                else if (this._resultScreenArgs.MissionResult.MissionType == MissionType.DYNAMIC_EVENT)
                {
                    var dynamicArgs = this.LastArgsSent as DynamicResultScreenParams;
                    // LastArgsSent may not be dynamic-event params; in that case the failure title
                    // is used rather than the out-of-energy one.
                    bool isOutOfEnergy = dynamicArgs != null ? dynamicArgs.isOutOfEnergy : false;

                    this.tf_defeat.Text = isOutOfEnergy ? lp.ep.gb("UI_EVENT_BOSS_OUT_ENERGY") : lp.ep.gb("UI_EVENT_FAIL");

                    this.tf_autoReplayTime.VisibilityFlag = false;
                }
                else if (this._resultScreenArgs != null && this._resultScreenArgs.MissionResult.MissionType == MissionType.ARENA)
                {
                    this.tf_defeat.Text = lp.ep.gb("UI_ARENA_MISSIONCOMPLETE");
                    this.tf_autoReplayTime.VisibilityFlag = false;
                }
                else
                {
                    this.tf_defeat.Text = lp.ep.gb("UI_MENU_LEVEL_DEFEAT");
                    this.tf_autoReplayTime.VisibilityFlag = true;
                }
            }

            this.mc_vfxHolder.TouchBegin += this.StageCaptureTouchBeginHandler;
            // This depends on outOfEnergy as it stands when Init runs. OnPush clears it and
            // RefreshData sets it.
            if (this.outOfEnergy)
            {
                this.mc_tipHolder.VisibilityFlag = false;
            }
            else
            {
                this.tf_tip.Text = TipsUtility.GetTipStr();
            }
        }

        protected override void Destroy()
        {
            if (this.mc_inputBlocker != null)
            {
                this.mc_inputBlocker = null;
            }

            this.mc_buttonHolder = null;
            this.mc_titleHolder = null;
            this.tf_defeat = null;
            this.tf_missionName = null;

            this.tf_defeatDeco = null;
            this.mc_decotitleHolder = null;
            this.tf_decoDefeat = null;
            this.tf_decoMissionName = null;
            this.mc_tipHolder = null;
            this.tf_tipLabel = null;
            this.tf_tip = null;

            // The listener is removed and ReleaseVFX runs before mc_vfxHolder is nulled, because
            // ReleaseVFX writes to the holder for each instance.
            this.mc_vfxHolder.RemoveEventListenerSafely(TouchEvent.TOUCH_BEGIN, this.StageCaptureTouchBeginHandler);
            this.ReleaseVFX();
            this.mc_vfxHolder = null;
            // Unsubscribing again covers the case where the menu is destroyed while it still has
            // focus and UnregisterFocusedListeners has not run. Removing a handler that is not
            // attached has no effect.
            PlayerProfileBridge.Instance.EnergyChanged -= this.ProfileEnergyChangedHandler;
            this.tf_autoReplayTime = null;
            this.tf_endTime = null;
        }

        protected override void RegisterFocusedListeners()
        {
            // Energy changes are only listened to while the menu has focus, so HideEnergy cannot
            // fire from a background menu.
            this._playerProfile.EnergyChanged += this.ProfileEnergyChangedHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            this._playerProfile.EnergyChanged -= this.ProfileEnergyChangedHandler;
        }

        /// <summary>
        /// Sets up the starting state for the entry animations. The mission names and decorative
        /// titles start hidden and scaled up, and PlayTitleAnimation later tweens the decorative
        /// parts back down to scale 1.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            this.ReleaseVFX();

            this.outOfEnergy = false;

            this.tf_missionName.Visibility = false;
            this.tf_missionName.Scale = new Vec3D(3, 3, 1);

            this.mc_titleHolder.Scale = new Vec3D(10, 10, 1);

            this.tf_decoMissionName.Visibility = false;
            this.tf_decoMissionName.Scale = new Vec3D(3, 3, 1);

            this.tf_decoDefeat.Visibility = false;
            this.tf_decoDefeat.Scale = new Vec3D(5, 5, 1);

            this.mc_decotitleHolder.Scale = new Vec3D(10, 10, 1);

            this.tf_continue.VisibilityFlag = false;

            this.HideEnergy();

            // hide replay stuff initially to be shown later
            this.tf_autoReplayTime.VisibilityFlag = false;
            this.secondsToReplay = 0;
            this.shared_button.VisibilityFlag = false;

            // The arena score is hidden and deactivated for every mission type except ARENA; for
            // arena it is left as Init found it.
            if (this.mc_arenaScore != null)
            {
                if (this._resultScreenArgs.MissionResult.MissionType != MissionType.ARENA)
                {
                    this.mc_arenaScore.VisibilityFlag = false;
                    this.mc_arenaScore.SetActive(false);
                }
            }
        }

        protected override async void OnFocusIn(object sender, EventArgs e)
        {
            this.mc_vfxHolder.VisibilityFlag = true;
            bool hasFriendChampion = false;
            // The callback sets hasFriendChampion when a champion's Type equals electorOnly.mody.
            this._playerProfile.Profile.Champions.epb(
                x =>
            {
                if (x.Type == electorOnly.mody)
                {
                    hasFriendChampion = true;
                }
            });
            var player = ProfileMgr.EZlI();
            bool no_ads = (bool)player.SRwI;
            bool has_friend_champion = hasFriendChampion;
            bool is_captcha_showing = (bool)en.gb;
            // A captcha flag left set in en.gb is cleared, both here and globally, unless the
            // mission is PVE_BATTLE, MY_MINION_MASTER or MERGE_8BALL.
            if (is_captcha_showing && (this._resultScreenArgs.MissionResult.MissionType != MissionType.PVE_BATTLE && this._resultScreenArgs.MissionResult.MissionType != MissionType.MY_MINION_MASTER && this._resultScreenArgs.MissionResult.MissionType != MissionType.MERGE_8BALL))
            {
                is_captcha_showing = false;
                en.gb = false;
            }
            // For arena results the flag is forced on, so the captcha branch below is never taken
            // for ARENA.
            if (this._resultScreenArgs != null && this._resultScreenArgs.MissionResult != null && this._resultScreenArgs.MissionResult.MissionType == MissionType.ARENA)
            {
                is_captcha_showing = true;
                en.gb = true;
            }

            // This reduces to: ShowCaptcha, not yet triggered, no captcha showing, a friend
            // champion, and either no_ads false or ZZA set. captchaTriggered is set first so that
            // a later focus-in on the same result calls egq directly.
            if (this._resultScreenArgs.ShowCaptcha && !this._resultScreenArgs.captchaTriggered && !is_captcha_showing && (has_friend_champion && !no_ads || hasFriendChampion && GameConstants.ZZA))
            {
                this._resultScreenArgs.captchaTriggered = true;
                // The popup carries the arena token change and the score. egq is deferred to
                // OnCaptchaFinished, so on this path it runs only once the popup reports it has
                // finished.
                this._captchaResult = new CaptchaPopUpParam
                                      {
                                          arenaTokenChange = this._resultScreenArgs.ArenaTokenChange,
                                          score = this._resultScreenArgs.score,
                                          OnCaptchaFinished = () => this.egq(hasFriendChampion)
                                      };
                GameManager.EZUh(this._captchaResult);
            }
            else
            {
                this.egq(hasFriendChampion);
            }
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            this.ReleaseVFX();

            this.mc_vfxHolder.VisibilityFlag = false;
            // Any exception thrown while stopping the timer or scheduling the blocker removal is
            // caught and dropped, so focus-out always finishes after the VFX have been released.
            try
            {
                // cancel update tween if it's still on-going
                if (this.tick_timer != null)
                {
                    // Stops the countdown and clears EZIxx on it. Without this, an unfocused menu
                    // would keep counting down and then call ReplayLevel.
                    this.tick_timer.EZLw();
                    this.tick_timer.EZIxx = null;
                }

                // remove screen blocker if it's still active
                if (this.mc_inputBlocker != null && this.mc_inputBlocker.Visibility)
                {
                    // The blocker stays up for another 1.8 seconds and is then taken down by
                    // RemoveBlocker.
                    this.tween.TweenDelayedCall(1.8f, this.RemoveBlocker, null);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The param argument is unused; it exists only to fit the delayed-call callback shape.
        /// </summary>
        private void RemoveBlocker(object param)
        {
            this.mc_inputBlocker.Visibility = false;
            this.mc_inputBlocker.SetActive(false);
        }

        private void onFlushThrobber()
        {
        }

        private void ReportTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuBase._E7();
            string appId = ". $[AppID]";

            // The two Replace calls run in order; appId goes in first, so the mission name is
            // inserted last and kept as it is.
            string text = lp.ep.gb("UI_ACTION_BATTLE").Replace("1", appId);
            text = text.Replace("0", this._resultScreenArgs.Mission.name);

            // The finished text is shared together with the image from GameManager.EZsm() and the
            // FB_SHARE_MESSAGE string.
            this.ShareImageOnDevice(GameManager.EZsm(), text, lp.ep.gb("FB_SHARE_MESSAGE"));
        }

        private void EnergyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // This branch runs only when RefreshData found the player out of energy. With infinite
            // energy already bought, the level replays; otherwise the store opens on the EM and
            // INFINITE_EMOTES categories. Both paths return here.
            if (this.outOfEnergy)
            {
                bool infEnergyPurchased = this._playerProfile.IsInfiniteEnergyPurchased();
                if (infEnergyPurchased)
                {
                    this.tf_continue.VisibilityFlag = false;
                    this.shared_button.VisibilityFlag = false;
                    this.ReplayLevel();
                    this.ReleaseVFX();
                }
                else
                {
                    this.menu.CreateInstanceAndPush(MenuTypes.INAPP_STORE, new svy
                                                                           {
                                                                               Categories = new[] { MerchCategory.EM, MerchCategory.INFINITE_EMOTES },
                                                                               ActiveMenu = this,
                                                                               lc__A = true,
                                                                               ezu__ = "DEFEAT_SCREEN_INFINITE_ENERGY",
                                                                               hln_ = 1,
                                                                               qyc__ = ""
                                                                           });
                }

                return;
            }

            // For example, with a mission energyCost of 5 and 3 energy and no infinite energy,
            // this is false: egm is set and the out-of-energy popup opens instead of a replay.
            bool hasEnergy = PlayerProfileBridge.Instance.HasInfiniteEnergy() || PlayerProfileBridge.Instance.HasCurrency(CurrencyType.ENERGY, this._gameplayBridge.Mission.energyCost);
            if (!hasEnergy)
            {
                if (this._resultScreenArgs != null)
                {
                    this._resultScreenArgs.egm = true;
                }

                this.tf_continue.VisibilityFlag = false;
                this.shared_button.VisibilityFlag = false;
                this.ShowOutOfEnergyPopup();
                return;
            }

            this.tf_continue.VisibilityFlag = false;
            this.shared_button.VisibilityFlag = false;
            this.ReplayLevel();
            this.ReleaseVFX();
        }

        /// <summary>
        /// Goes straight to ReplayLevel; neither this handler nor ReplayLevel checks energy.
        /// </summary>
        private void ReplayTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // metrics
            MenuBase.ega(5);

            this.ReplayLevel();
        }

        private void GroupReplayTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // metrics
            MenuBase.ega(14);

            // outOfEnergy is cleared before the check. On the not-enough path the menu backs out
            // first and then shows the popup.
            this.outOfEnergy = false;

            bool hasInfiniteEnergy = PlayerProfileBridge.Instance.HasInfiniteEnergy();

            if (!hasInfiniteEnergy)
            {
                bool hasEnergy = PlayerProfileBridge.Instance.HasInfiniteEnergy() || PlayerProfileBridge.Instance.HasCurrency(CurrencyType.ENERGY, this._gameplayBridge.Mission.energyCost);
                if (!hasEnergy)
                {
                    // prevent showing out of energy again at next check of parent menu
                    if (this._resultScreenArgs != null)
                    {
                        this._resultScreenArgs.egm = true;
                    }

                    this.menu.Back();
                    this.ShowOutOfEnergyPopup();
                    return;
                }
            }

            // LastArgsSent is set before HasFinishedMenuState, so anything that reads it on the
            // finished state sees this result.
            this.LastArgsSent = this._resultScreenArgs;
            this.HasFinishedMenuState();
            this.egqt(this._resultScreenArgs.Mission);

            this.ReleaseVFX();
        }

        private void GameModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.menu.CreateInstanceAndPush(MenuTypes.GAME_MODE_SELECT, this._resultScreenArgs.Mission);
        }

        private void MainMenuTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            EventData data = EventData.Create("OnReturnToQuestList");
            // The analytics event is sent with the previous mission's metrics as unquoted-key JSON
            // and an empty DGMode. This happens before the stack is popped down to MAIN_LOBBY and
            // the lobby is pushed again.
            data.AddMetadata("PreviousMission", JsonFormatter.writeUnquotedKeys(this._resultScreenArgs.Mission.buildMetricsData()));
            data.AddMetadata("DGMode", string.Empty);
            AnalyticsManager.Instance.disp("OnReturnToQuestList", data);

            Ixtarex.Engine.UI.MenuManager.Main.PopToMostBottomOfStack(MenuTypes.MAIN_LOBBY);
            this.menu.CreateInstanceAndPush(MenuTypes.MAIN_LOBBY);
        }

        private void RegroupTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The regroup starts only when the bridge reports Regroupable; otherwise an alert is
            // shown with a close button.
            if (this._gameplayBridge.Regroupable)
            {
                this._gameplayBridge.BeginQuestChainRegroup();
                return;
            }

            MenuBase.egb(lp.ep.gb("UI_REGROUP_NOTAVAILABLE"), lp.ep.gb("UI_CLOSE_BUTTON"));
        }

        private void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs args)
        {
            // For example, with an energyCost of 6, a new value of 6 or more hides the energy UI,
            // while 5 changes nothing. outOfEnergy is not updated here.
            if (args.NewEnergyValue >= this._gameplayBridge.Mission.energyCost)
            {
                this.HideEnergy();
            }
        }

        private void ReplayLevelCallback(StartMissionResult obj)
        {
        }

        /// <summary>
        /// Receives touch-begin events from the VFX holder; Init attaches it and Destroy removes
        /// it.
        /// </summary>
        private void StageCaptureTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void LinkTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        public override void OnBackKeyPress()
        {
        }

        public async void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
            try
            {
                // Each loaded effect is positioned in holder space and recorded for ReleaseVFX. A
                // load that finishes after a ReleaseVFX call is added then, and is freed only by a
                // later ReleaseVFX.
                var vfx = await VFX.eki(filename, scale, this, this.mc_vfxHolder, vfxManager, false, 0f, 1f);
                vfx.X = posX;
                vfx.Y = posY;

                this.list_vfxInstances.Add(vfx);
            }
            catch
            {
                // do not throw exception when vfx fails to load
                // vfx is not important part of battle mission result
            }
        }

        public void ReleaseVFX()
        {
            if (this.list_vfxInstances == null)
            {
                return;
            }

            // Each instance is assigned to the holder's Gt before being released, and the list is
            // then emptied, so a second call releases nothing twice.
            for (int index = 0; index < this.list_vfxInstances.Count; index++)
            {
                VFX vfx = this.list_vfxInstances[index];
                this.mc_vfxHolder.Gt = vfx;
                vfx.Release();
            }

            this.list_vfxInstances.Clear();
        }

        private void PlayButtonsAnimation(object param)
        {
            // After 0.6 seconds the tap-to-continue text is hidden and Anim_Entry plays. When the
            // animation completes, ShowTapToContine is scheduled 0.3 seconds later, so the prompt
            // appears at the earliest 0.9 seconds plus the animation's length.
            this.tween.TweenDelayedCall(
                0.6f, 
                async obj =>
                {
                    this.tween.ManualUpdate = false;

                    this.tf_continue.VisibilityFlag = false;
                    await this.PlayAsync(
                        "Anim_Entry",
                        finished =>
                        {
                            this.UnPlay();
                        },
                        () =>
                        {
                            this.tween.TweenDelayedCall(
                            0.3f, this.ShowTapToContine, null);
                        });

                    this.tween.ManualUpdate = false;
                });
        }

        private void ShowTapToContine(object obj)
        {
            this.tf_continue.VisibilityFlag = true;
            this.tf_continue.Alpha = 0;

            // Tweens already running on tf_continue are killed first, so that every call restarts
            // the fade from alpha 0 instead of stacking tweens.
            var ease = new TweenLiteOptions().EZay(GoEasing.EaseInOutSine);

            this.tween.Kill(false, this.tf_continue);

            this.tween.AddTween(this.tf_continue, ease.EZgd(0.3f).Alpha(1).EZep(0.35f));
        }

        private void StageTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            this.HideEnergy();

            // All tweens on this menu are killed before the result is reported. The accounted time
            // from epg.eyj is truncated to whole seconds, so 12.9 becomes 12.
            this.tween.KillGameObject(this);
            if (this._resultScreenArgs != null && this._resultScreenArgs.Mission != null)
            {
                double accountedTime = epg.eyj(this._resultScreenArgs.Mission);
                this._gameplayBridge.egar(this._resultScreenArgs.MissionResult.WinnerPlayerId, this._resultScreenArgs.Mission, this._resultScreenArgs.QuestChain, this._resultScreenArgs.BattleReportId, (int)accountedTime);
            }
        }

        private void OnArenaScoreCallback(int score)
        {
            // Only a score of exactly 0 hides and deactivates the arena score; any other value
            // leaves it as it is.
            if (score == 0 && this.mc_arenaScore != null)
            {
                this.mc_arenaScore.VisibilityFlag = false;
                this.mc_arenaScore.SetActive(false);
            }
        }

        private void PlayTipAnimation(object param)
        {
            // ManualUpdate is switched off for the tip entry and back on once the tip entry has
            // finished.
            this.tween.TweenDelayedCall(
                0.1f,
                async obj =>
                {
                    this.tween.ManualUpdate = false;
                    await this.PlayTipEntryAsync();
                    this.tween.ManualUpdate = true;
                });
        }

        private void PlayTitleAnimation(object param)
        {
            // Tweens already running on both holders are killed so that a replayed entry starts
            // from the scales OnPush set, not from a tween halfway through.
            this.tween.KillGameObject(this.mc_titleHolder);
            this.tween.KillGameObject(this.mc_decotitleHolder);
            this.tween.TweenDelayedCall(
                0.1f,
                async obj =>
                {
                    this.tween.ManualUpdate = false;
                    await this.PlayTitleEntryAsync();
                    this.tween.ManualUpdate = true;

                    float localBoundary = this.tf_defeat.LocalBounds.Width;
                    this.tf_missionName.AutoSize = true;
                    this.tf_missionName.Text = this._resultScreenArgs.Mission.name;
                    this.tf_missionName.Visibility = true;
                    // The mission name slides to the right edge of the title. For example, with
                    // tf_defeat at X 40 and a width of 200, it moves to X 240.
                    this.tween.AddTween(
                        this.tf_missionName,
                        new TweenLiteOptions().X(localBoundary + this.tf_defeat.X).Ease(GoEasing.EaseOutCubic));
                    this.tween.ManualUpdate = false;

                    // Decoration
                    this.tween.DelayedCall(
                        0.5f,
                        () =>
                        {
                            this.tween.ManualUpdate = false;
                            this.tween.AddTween(
                                this.mc_decotitleHolder,
                                new TweenLiteOptions().Scale(new Vec3D(1, 1, 1)));

                            this.tween.ManualUpdate = false;
                            // localBoundary is reused here for the decorative title, whose right
                            // edge is its width plus tf_decoDefeat.EZQ.
                            localBoundary = this.tf_decoDefeat.LocalBounds.Width;
                            this.tf_decoMissionName.AutoSize = true;
                            this.tf_decoMissionName.Text = this._resultScreenArgs.Mission.name;
                            this.tf_decoMissionName.Visibility = true;
                            this.tween.AddTween(
                                this.tf_decoMissionName,
                                new TweenLiteOptions().X(localBoundary + this.tf_decoDefeat.EZQ));

                            this.tf_decoDefeat.Visibility = true;
                            // The decorative title grows from the scale of 5 set in OnPush back to
                            // 1, with a back ease.
                            this.tween.AddTween(
                                this.tf_decoDefeat,
                                new TweenLiteOptions().Scale(new Vec3D(1, 1, 1)).EZay(GoEasing.EaseOutBack));
                        });
                });
        }

        private void RefreshData()
        {
            bool isArenaMission = this._resultScreenArgs != null && this._resultScreenArgs.MissionResult != null && this._resultScreenArgs.MissionResult.MissionType == MissionType.ARENA;
            bool hasInfiniteEnergy = PlayerProfileBridge.Instance.HasInfiniteEnergy();

            // metrics
            MenuBase.ega(31);
            // Arena missions and infinite energy never count as out of energy. Otherwise the
            // mission's energyCost decides whether the insufficient-energy UI is shown or hidden,
            // and outOfEnergy is set to match.
            if (hasInfiniteEnergy || isArenaMission)
            {
                this.outOfEnergy = false;

                MenuBase.ega(38);
            }
            else
            {
                if (!PlayerProfileBridge.Instance.HasCurrency(CurrencyType.ENERGY, this._gameplayBridge.Mission.energyCost))
                {
                    this.outOfEnergy = true;

                    this.ShowInsufficientEnergy();
                }
                else
                {
                    this.outOfEnergy = false;

                    this.HideEnergy();
                }
            }

            if (this._resultScreenArgs.InEventGroup)
            {
                this.egw(this._resultScreenArgs.Mission);

                if (this._resultScreenArgs != null)
                {
                    bool isEventChain = false;
                    var questChain = GameplayBridge.Instance.CurrentQuestChain;
                    if (questChain != null && this._resultScreenArgs.MissionResult.MissionType != null)
                    {
                        isEventChain = questChain.IsEvent();
                    }

                    // Inside an event group, the continue label is changed only when the current
                    // quest chain is an event, and it uses the star wording when the mission is a
                    // star mission.
                    if (isEventChain)
                    {
                        string replayText = this._resultScreenArgs.Mission.isStar ? lp.ep.gb("UI_REPLAY_EVENT_SBOSS") : lp.ep.gb("UI_REPLAY_EVENT_BOSS");  // To give unique label text for sBOss and fBoss respectively
                        this.tf_continue.HtmlText = replayText;
                    }
                }
            }
            else
            {
                this.egn();
                this.tf_missionName.HtmlText = this._resultScreenArgs.Mission.name;
                this.tf_autoReplayTime.VisibilityFlag = true;
            }

            if (GameConstants.XPA)
            {
                this.ShareButtonVisiblity = false;
            }

            // Schedule update of counter text and auto replay of level
            this.tf_autoReplayTime.HtmlText = string.Format(lp.ep.gb("UI_MENU_NEXT_LEVEL_REPLAY_TEXT"), "10");
            // The first label shows the literal "10" and does not depend on XPB. Each one-second
            // tick then shows secondsToReplay and lowers it, so if XPB were 10 the ticks would
            // show 9 down to 0, and ReplayLevel would then run as the completion.
            this.secondsToReplay = GameConstants.XPB - 1; // -1 to show 10 for first second
            this.tick_timer = this.tween.TweenDelayedCallRepeat(
                1f,
                GameConstants.XPB,
                (tween, param) => this.OnTimerUpdateHandler(tween, param),
                this.ReplayLevel);
        }

        private void ReplayLevel()
        {
            // This dereferences tick_timer, so RefreshData must have run first. Stopping the timer
            // here keeps its completion from calling ReplayLevel again after a touch-triggered
            // replay.
            this.tick_timer.EZLw();

            // auto-next level is triggerd only once
            this.tween.Kill(this.tf_continue);
            this.tween.Kill(this.tf_autoReplayTime);
            this.tween.Kill(this.tick_timer);
            this.tween.Kill(this.tween.DelayedCall(3.5f, this.ReplayLevel));

            this.egw(this._resultScreenArgs.Mission);
            this.tf_autoReplayTime.VisibilityFlag = false;

            // The finished state is handed back 0.1 seconds later, with LastArgsSent set first, as
            // in GroupReplayTouchEndHandler.
            this.tween.AddDynamicTween(
                this,
                new TweenLiteOptions()
                    .Delay(0.1f)
                    .EZgd(0.1f)
                    .EZpl(
                        () =>
                        {
                            this.LastArgsSent = this._resultScreenArgs;
                            this.HasFinishedMenuState();
                        }));
        }

        private void OnTimerUpdateHandler(ITween tween, object param)
        {
            // Post-decrement: the text shows the current value, and the next tick shows one less.
            this.tf_autoReplayTime.HtmlText = string.Format(lp.ep.gb("UI_MENU_NEXT_LEVEL_REPLAY_TEXT"), this.secondsToReplay--);
        }

        public void ShowStopAlert(PopUpConfirmHandler callback)
        {
            // The confirm handler is attached after the push, and the callback is assigned only
            // when one is given, so a null callback leaves the popup's own value unchanged.
            var mcStopAlert = AseM3AwarenessPopUp.cep();
            mcStopAlert.ActiveMenu = this;
            this.menu.CreateInstanceAndPush(MenuTypes.ALERT_POPUP, mcStopAlert);
            mcStopAlert.ConfirmButtonHandler += this.StopConfirmationHandler;

            if (callback != null)
            {
                mcStopAlert.ConfirmCallback = callback;
            }
        }

        private void StopConfirmationHandler(object sender, PopUpAnswer args)
        {
            // On confirm, the handler is detached and the menu steps back twice. On decline, the
            // handler stays attached to the popup.
            if (args.Answer)
            {
                ((AseM3AwarenessPopUp)sender).ConfirmButtonHandler -= this.StopConfirmationHandler;
                this.menu.Back();
                this.menu.Back();
            }
        }

        /// <summary>
        /// Re-runs egn whenever the update event fires.
        /// </summary>
        private void UpdateHandler(object sender, EventArgs e)
        {
            this.egn();
        }

        private void OnArenaResult()
        {
        }
    }
}
