/*
 * The menu that routes the player into MOBA matches, the arena and guild wars. Init attaches the
 * gameplay and multiplayer bridges. While the menu is focused, the MOBA and arena buttons are
 * registered with InputManager, and regaining app focus pops the menu. The MOBA button checks
 * cooldown, season end, an ongoing search and tutorial stages before routing into the MOBA
 * gameplay context with the menu's push parameters. The arena and guild war handlers route by the
 * event status the bridges report, and RefreshDisplay updates button states from the arena status
 * and the local player's match result.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Managers;
using FTUEManager = UserInterface.Managers.TutorialManager;
using Ixtarex.Engine;
using UserInterface.Controls.GenericAlert;
using static Game.PlayerProfileComponent;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.MOBA
{
    public partial class MobaModeSelection : MenuBase
    {
        private GameplayBridge _gameplayBridge;
        private MultiplayerBridge _mobaBridge;

        /// <summary>
        /// Optional tick tween; OnTick is attached to its updates only while the menu is focused
        /// and the tween exists.
        /// </summary>
        private TweenLite tween_tick;

        private BaitAds mc_cowboyAds;
        
        protected override void Init()
        {
            base.Init();
            _gameplayBridge = AttachBridge<GameplayBridge>();
            _mobaBridge = AttachBridge<MultiplayerBridge>();
        }
        
        protected override void Destroy()
        {            
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            if (tween_tick != null)
            {
                tween_tick.OnUpdate += OnTick;
            }
            // Each control registered here is unregistered with the same handler in
            // UnregisterFocusedListeners.
            InputManager.RegisterControl(mc_selectionPanel.mc_moba.directionBtn, MobaTouchEndHandler);
            InputManager.RegisterControl(mc_selectionPanel.mc_enterFight.linkBtn, ArenaTouchEndHandler);
        }

        protected override void UnregisterFocusedListeners()
        {
            if (tween_tick != null)
            {
                tween_tick.OnUpdate -= OnTick;
            }
            InputManager.UnregisterControl(mc_selectionPanel.mc_moba.directionBtn, MobaTouchEndHandler);
            InputManager.UnregisterControl(mc_selectionPanel.mc_enterFight.linkBtn, ArenaTouchEndHandler);
        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // Subscribed only while focused, so only the focused menu pops itself when the app
            // regains focus.
            GameApplication.Instance.AppFocusGained += AppFocusGainedHandler;
        }

        protected override void OnFocusOut(object sender, System.EventArgs e)
        {
            base.OnFocusOut(sender, e);
            GameApplication.Instance.AppFocusGained -= AppFocusGainedHandler;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // When the push carries a championVO, the ad's AssetBackground wraps its mc_background
            // child.
            if (pushParams.ContainsKey("championVO"))
            {
                ChampionVO championVO = pushParams["championVO"] as ChampionVO;

                mc_cowboyAds.AssetBackground = new AssetBase((Sprite) mc_cowboyAds.GetChildByName("mc_background"));
            }            
        }

        private void AppFocusGainedHandler()
        {
            // Regaining app focus pops this menu from the router.
            RootManager.Instance.routerManager.Pop(this);
        }

        private void OnTick(ITween tween, object param)
        {
            // Once the ended arena season has been viewed, ticks stop refreshing the display.
            if (AttachBridge<MultiplayerBridge>().ViewedArenaSeasonEnded)
            {
                return;
            }

            RefreshDisplay();         
        }
    

        private void ArenaTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // NOT_STARTED goes home, WAITING_FOR_PLAYERS starts a battle search, and any other
            // status requests the player's arena result, which ArenaStatusCheckCallback handles.
            switch (_mobaBridge.ArenaStatus)
            {
                case EventStatus.NOT_STARTED:
                    // no message for opening from here; go to home screen
                    RootManager.Instance.routerManager.RouteHomeMobile();
                    break;
                case EventStatus.WAITING_FOR_PLAYERS:
                    AttachBridge<MultiplayerBridge>().FindArenaBattle(null);
                    break;
                default:
                    AttachBridge<MultiplayerBridge>().GetPlayerArenaWon(ArenaStatusCheckCallback);
                    break;
            }
        }

        private void ArenaStatusCheckCallback(EventStatusResponse obj)
        {
            // The status is read again from the bridge. Not initialized, rewards-only and not
            // started request the check again, so it repeats while the status stays in those
            // states; any other status except waiting opens the progression modal with the
            // response.
            switch (_mobaBridge.ArenaStatus)
            {
                case EventStatus.NOT_INITIALIZED:
                case EventStatus.ONLY_REWARDS:
                case EventStatus.NOT_STARTED:                    
                    AttachBridge<MultiplayerBridge>().GetPlayerArenaWon(ArenaStatusCheckCallback);
                    break;
                case EventStatus.WAITING_FOR_PLAYERS:
                    AttachBridge<MultiplayerBridge>().FindArenaBattle(null);
                    break;
                default:
                    RootManager.Instance.routerManager.RoutePage(new[] { "router" }, new[] { "pages" },"PVP_Progression_Modal", false, new Dictionary<string, object> { { "eventStatusResponse", obj } });
                    break;
            }
        }

        private void MobaTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // With the new result screen enabled, the moba clip plays on the first nested button
            // found that has a responsive clip.
            if (AttachBridge<GameplayBridge>().SGV.EnabledNewResultScreen)
            {
                if (mc_selectionPanel.mc_moba.mc_moba.directionBtn.ResponsivelyControlMC != null)
                {
                    mc_selectionPanel.mc_moba.mc_moba.directionBtn.ResponsivelyControlMC.GotoAndPlay("moba");
                }
                else if (mc_selectionPanel.mc_moba.mc_moba.mc_moba.directionBtn.ResponsivelyControlMC != null)
                {
                    mc_selectionPanel.mc_moba.mc_moba.mc_moba.directionBtn.ResponsivelyControlMC.GotoAndPlay("moba");
                }
            }

            // During cooldown the notification shows the countdown text, the seconds left (for
            // example 12) and the seconds suffix, and the MOBA button's control is unregistered.
            if(_mobaBridge.IsMobaInCooldown())
            {
                SetNotification(LocalizationManager.GetString("MOBA_ROOM_TIME_COUNTDOWN") + _mobaBridge.GetSecondsUntilMobaCreationAllowed() + UITextMapper.STRING_SEC, TOOLTIP_SECONDS, true);
                InputManager.UnregisterControl(mc_contentHolder.mc_selectionPanel.mc_moba.directionBtn);
                return;
            }

            AttachBridge<GameplayBridge>().SetProgressionFocusActive();


            // An ended season unregisters the button, marks the ended arena season as viewed and
            // starts the season-end flow instead of a match.
            if (AttachBridge<PlayerProfileBridge>().IsMobaSeasonEnded)
            {
                InputManager.UnregisterControl(mc_contentHolder.mc_selectionPanel.mc_moba.directionBtn);
                AttachBridge<MultiplayerBridge>().ViewedArenaSeasonEnded = true;
                OnMobaSeasonEnd(this, null);
            }
            else
            {
                // An ongoing MOBA search blocks starting another one.
                if(_mobaBridge.IsSearchingForExistingMoba)
                {
                    SetNotification(LocalizationManager.GetString("MOBA_SEARCH_IN_PROGRESS"), TOOLTIP_SECONDS, true);
                    return;
                }

                // When the daily tutorial repeat flag is set and the current stage is one of these
                // two, that stage is restarted and the flag is cleared, so the restart happens
                // once.
                if (GameApplication.Instance.GameDefinition.GetComponent<GamePreferencesComponent>(true).DailyTutorialRepeat)
                {
                    switch (FTUEManager.currentStage)
                    {
                        case FTUEManager.FTUEStage.FTUE_INGAME_DAILY_EVENT_MOBA:
                            FTUEManager.reInitStage(FTUEManager.FTUEStage.FTUE_INGAME_DAILY_EVENT_MOBA);
                            FTUEManager.startStage(FTUEManager.FTUEStage.FTUE_INGAME_DAILY_EVENT_MOBA);
                            GameApplication.Instance.GameDefinition.GetComponent<GamePreferencesComponent>(true).DailyTutorialRepeat = false;
                            break;
                        case FTUEManager.FTUEStage.FTUE_BLOCK_WIN_BUILD_POWER:
                            FTUEManager.reInitStage(FTUEManager.FTUEStage.FTUE_BLOCK_WIN_BUILD_POWER);
                            FTUEManager.startStage(FTUEManager.FTUEStage.FTUE_BLOCK_WIN_BUILD_POWER);
                            GameApplication.Instance.GameDefinition.GetComponent<GamePreferencesComponent>(true).DailyTutorialRepeat = false;
                            break;
                    }
                }

                // With cavan set, the stage moves to FTUE_TRAINING_ROAD. Otherwise FTUE_OPEN_MOBA
                // opens the room list and stops there, and the blocking stages are skipped before
                // routing.
                if (FTUEManager.cavan != null)
                {
                    FTUEManager.currentStage = FTUEManager.FTUEStage.FTUE_TRAINING_ROAD;
                }
                else
                {
                    switch (FTUEManager.currentStage)
                    {
                        case FTUEManager.FTUEStage.FTUE_OPEN_MOBA:
                            RootManager.Instance.routerManager.RoutePage(new[] { "router" }, new[] { "pages" }, "OS_MOBA_Room_List_Modal");
                            return;
                        case FTUEManager.FTUEStage.FTUE_BLOCK_WIN_MOBA:
                            FTUEManager.skip(true, FTUEManager.FTUEStage.FTUE_BLOCK_WIN_MOBA);                            
                            break;
                        case FTUEManager.FTUEStage.FTUE_BLOCK_GOLEM_INCOMING_EVENT:
                            FTUEManager.skip(true, FTUEManager.FTUEStage.FTUE_BLOCK_GOLEM_INCOMING_EVENT);                            
                            break;
                        case FTUEManager.FTUEStage.FTUE_BLOCK_KALI_INCOMING_EVENT:
                            FTUEManager.skip(true, FTUEManager.FTUEStage.FTUE_BLOCK_KALI_INCOMING_EVENT);
                            break;
                    }
                }

                // Every path that gets this far routes into the MOBA gameplay context with the
                // menu's push parameters.
                RootManager.Instance.routerManager.RouteGameplayContext(GameplayContext.MOBA, pushParams);
            }
        }

        private void GuildWarTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Without a first tournament, a guild membership or a guild, the ended guild war
            // season is marked as viewed; the checks below still run.
            if (AttachBridge<PlayerProfileBridge>().Tournaments == null || 
			    AttachBridge<PlayerProfileBridge>().Tournaments[0] == null || 
				AttachBridge<PlayerProfileBridge>().LocalPlayer.GuildMemberStatus != GuildMemberStatusEnum.MEMBER || 
				AttachBridge<PlayerProfileBridge>().LocalPlayer.Guild == null)
            {
                AttachBridge<PlayerProfileBridge>().ViewedGuildWarSeasonEnded = true;
            }
            
            if(_mobaBridge.IsMobaInCooldown())
            {
                SetNotification(LocalizationManager.GetString("MOBA_ROOM_TIME_COUNTDOWN") + _mobaBridge.GetSecondsUntilMobaCreationAllowed() + UITextMapper.STRING_SEC, TOOLTIP_SECONDS, true);
                return;
            }

            AttachBridge<GameplayBridge>().SetProgressionFocusActive();

            if (AttachBridge<PlayerProfileBridge>().IsMobaSeasonEnded)
            {
                AttachBridge<MultiplayerBridge>().ViewedArenaSeasonEnded = true;
                OnMobaSeasonEnd(this, null);
            }
            else
            {
                if(_mobaBridge.IsSearchingForExistingMoba)
                {
                    SetNotification(LocalizationManager.GetString("MOBA_SEARCH_IN_PROGRESS"), TOOLTIP_SECONDS, true);
                    return;
                }

                // Routes by the first tournament's status. Out of season offers a skip popup,
                // searching shows the match-finding page, the in-match states load the room match,
                // and rewards-only asks for the guild result; other statuses do nothing.
                switch (AttachBridge<PlayerProfileBridge>().Tournaments[0].EventStatus)
                {
                    case EventStatus.NOT_INITIALIZED:
                    case EventStatus.NOT_STARTED:
                        OpenGenericAlertPopup(LocalizationManager.GetString("GUILD_WAR_NOT_IN_SEASON"), 
                            new LabelButton(LocalizationManager.GetString("GUILD_WAR_PERIODIC_REWARD_SKIP_CONFIRM"), OnGuildwarsPopUpConfirm),
                            new LabelButton(LocalizationManager.GetString("MOBA_LOBBY_ALERT_TEXT_BTN"))
                        );
                        break;
					case EventStatus.SEARCHING_FOR_GUILD_MATCH:
                        RootManager.Instance.routerManager.RouteMultiplayerMatch(LocalizationManager.GetString("EVENT_GUILD_FINDING_MATCH"), pushParams, false, MatchStatus.WAITING_TO_JOIN_GUILD_MATCH);
						break;
					case EventStatus.IN_MATCH_SELECTION:
					case EventStatus.IN_MATCH_GAMEPLAY:
						AttachBridge<MultiplayerBridge>().LoadRoomMatch(new GuildCallback(FindGuildMatchResponse, AttachBridge<MultiplayerBridge>()));
						break;
					case EventStatus.ONLY_REWARDS:
						AttachBridge<MultiplayerBridge>().GetPlayerGuildWon(GuildStatusCheckCallback);
						break;
                }
            }
        }
        
        private void OnGuildwarsPopUpConfirm(object sender, PopUpAnswer args)
        {
            // Skipping the cooldown needs at least one diamond; otherwise the store opens with the
            // menu's push parameters.
            if (AttachBridge<PlayerProfileBridge>().UserCurrency.DiamondCurrency < 1)
            {
                RootManager.Instance.routerManager.RouteIAP(pushParams);
                return;
            }
            
            AttachBridge<MultiplayerBridge>().PlayerSkipGuildWarCooldown(SkipGuildWarCooldownCallback);
        }
        
        private void ShowKickedPopup()
        {
            OpenGenericAlertPopup(LocalizationManager.GetString("GUILD_MEMBER_KICKED_CONTENT"),
                new LabelButton(LocalizationManager.GetString("APPROVE"), KickedFromGuildPopUpCloseHandler),
                new LabelButton(LocalizationManager.GetString("REQUEST_GUILD_POPUP_CANCEL")));
        }
        
        private void KickedFromGuildPopUpCloseHandler(object sender, PopUpAnswer args)
        {
            AttachBridge<PlayerProfileBridge>().GuildShownKickedPopup = true;
        }

        private void ArenaStateUpdateHandler(object sender, ArenaEventArgs args)
        {
            // Events without an event object are ignored.
            if(args.Event == null)
            {
                return;
            }
            switch (args.Event.EventStatus)
            {
                case EventStatus.WAITING_FOR_PLAYERS:
                case EventStatus.IN_MATCH_SELECTION:
                case EventStatus.IN_MATCH_GAMEPLAY:
                    RefreshDisplay();
                    break;
                // Rewards-only refreshes only when the bridge's arena status agrees.
                case EventStatus.ONLY_REWARDS:
                    if (_mobaBridge.ArenaStatus == EventStatus.ONLY_REWARDS)
                    {
                        RefreshDisplay();                        
                    }
                    break;
                default:
                    break;
            }
        }
        private void RefreshDisplay()
        {

            // The result is read before the status switch; when it is null, the call-to-action
            // shine is not played.
            string matchResult = AttachBridge<MultiplayerBridge>().LocalPlayerRewards().Result;

            switch (AttachBridge<MultiplayerBridge>().ArenaStatus)
            {
                case EventStatus.IN_MATCH_GAMEPLAY:
                    // During gameplay the MOBA button is re-enabled in its normal state only at
                    // the FTUE_BLOCK_WIN_BUILD_POWER stage.
                    if (FTUEManager.currentStage == FTUEManager.FTUEStage.FTUE_BLOCK_WIN_BUILD_POWER)
                    {
                        mc_selectionPanel.mc_moba.mc_moba.directionBtn.Enabled = true;
                        mc_selectionPanel.mc_moba.mc_moba.directionBtn.SetActiveState(IControlStates.NORMAL);
                    }
                    break;
                default:
                    break;
            }

            if (matchResult == null)
            {
                return;
            }

            mc_selectionPanel.mc_enterFight.mc_flashCTA.CTAStateShine.GotoAndPlay("Form1_loop");
        }

        private void OnMobaSeasonEnd(object sender, object param)
        {
            pushParams.Add("wantRouteCache", 1);
            RootManager.Instance.routerManager.RouteHomeMobile();
            ShowLoginPromo(LocalizationManager.GetString("MOBA_SEASON_END_CONTENT"));
            
            // After 1.5 s, a 0.9 s tween with no target completes and calls OnDelayForReset.
            TweenLite.To(null, 0.9f, new TweenLiteOptions().Delay(1.5f).OnComplete(OnDelayForReset).SetUseFastTicker());
        }
        
        private void OnDelayForReset(object param)
        {
            pushParams.Add("isMobaSeasonalEnd", true);

            // The profile reset starts only while the root still has a stage.
            if (RootManager.Instance?.Stage != null)
            {
                AttachBridge<PlayerProfileBridge>().StartReset = true;
            }
        }

        private void RefreshOnlineGameModesDisplay()
        {
            EventStatus status = AttachBridge<MultiplayerBridge>().ArenaStatus;

            // The arena button is disabled while the arena event is not initialized or not
            // started, and enabled for any other status.
            if (status == EventStatus.NOT_INITIALIZED || status == EventStatus.NOT_STARTED)
            {
                DisableScriptedButton(ref mc_selectionPanel.mc_enterFight.linkBtn, mc_selectionPanel.mc_enterFight.mc_flashCTA);
            }
            else
            {
                EnableScriptedButton(ref mc_selectionPanel.mc_enterFight.linkBtn, mc_selectionPanel.mc_enterFight.mc_flashCTA, isFluid: false, hasButtonClipToPlay: false, hasRespondClipToPlay: false);
            }
        }
    }
}
