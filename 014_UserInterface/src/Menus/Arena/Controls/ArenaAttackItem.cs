using System;
using System.Text;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.OnlinePlatform;


using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Page;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Data;
using UserInterface.Managers;
using Ixtarex.Engine;

namespace UserInterface.Menus.Arena.Controls
{
    [FastAccessProvider]
    public partial class ArenaAttackItem : Sprite
    {
        /// <summary>
        /// A row in the attack list for a possible opponent. It shows the opponent's level,
        /// trophies and reward, and taps start a battle.
        /// </summary>
        public Rectangle BoundsRect { get; protected set; }

        private Ixtarex.Engine.UI.Flash.Display.Stage _stage;

        private AsyncOpponentVO _opponentVO;
        private int _pvpTokens;

        // Containers
        private Sprite mc_defeated;
        private BitmapBase mc_repChampion;
        // TextFields
        private TextBase tf_playerName;
        private TextBase tf_level;
        // Misc
        private CurrencyIcon mc_trophies;
        private TextBase tf_trophies;
        // Win Reward Holder
        private Sprite mc_rewardHolder;
        private CurrencyIcon mc_pvpTokens;
        private TextBase tf_pvpTokens;
        private CurrencyIcon mc_rewardTrophies;
        private TextBase tf_rewardTrophies;
        private BattleRating mc_battleRating;
        // Hitzone
        private Sprite mc_inputHitzone;

        /// <summary>
        /// Null is ignored, so the row keeps showing its previous opponent.
        /// </summary>
        public AsyncOpponentVO OpponentVO
        {
            set
            {
                if (value != null)
                {
                    _opponentVO = value;
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// This does not refresh the row. Set it before OpponentVO, or before the row is added to
        /// stage, so the token count is shown.
        /// </summary>
        public int PvpTokens
        {
            set { _pvpTokens = value; }
        }

        public ArenaAttackItem() : base()
        {
            this.mc_repChampion.Cast<BitmapBase>();
            var hitZoneBitmap = new Bitmap(mc_repChampion.BitmapData);
            hitZoneBitmap.ApplyGrayscaleFilter();
            mc_repChampion.Frame.AddChild(hitZoneBitmap);
            this.tf_playerName.Cast<TextBase>();
            this.tf_level.Cast<TextBase>();
            this.mc_trophies.Cast<CurrencyIcon>();
            this.tf_trophies.Cast<TextBase>();
            this.mc_pvpTokens.Cast<CurrencyIcon>();
            this.tf_pvpTokens.Cast<TextBase>();
            this.mc_rewardTrophies.Cast<CurrencyIcon>();
            this.tf_rewardTrophies.Cast<TextBase>();
            this.mc_battleRating.Cast<BattleRating>();
            this.mc_inputHitzone.Cast<Sprite>();
            this.mc_defeated.Cast<Sprite>();
            this.mc_rewardHolder.Cast<Sprite>();

            this.mc_rewardHolder.Visible = false;

            AddEventListener("addedToStage", this.AddedToStageHandler);
            AddEventListener("removedFromStage", this.RemovedFromStageHandler);
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            // Root can still be null before the item is on stage, and RefreshData does nothing
            // without it. That is why the refresh is repeated here.
            _stage = Stage;
            RefreshData();
            mc_inputHitzone.AddEventListener(TouchEvent.TouchBegin, new TouchInputEvent.TouchInputDelegate(this.ActionTouchBeginHandler), false, 0);
            mc_inputHitzone.AddEventListener(TouchEvent.Tap, new TouchInputEvent.TouchInputDelegate(this.HitzoneTapHandler), false, 0);
            mc_inputHitzone.AddEventListener(TouchEvent.TouchEnd, new TouchInputEvent.TouchInputDelegate(this.ActionTouchEndHandler), false, 0);
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            _stage = null;
            // Fresh delegates to the same methods on this instance compare equal, so these calls
            // remove the listeners added on stage.
            mc_inputHitzone.RemoveEventListener(TouchEvent.TouchBegin, new TouchInputEvent.TouchInputDelegate(this.ActionTouchBeginHandler));
            mc_inputHitzone.RemoveEventListener(TouchEvent.Tap, new TouchInputEvent.TouchInputDelegate(this.HitzoneTapHandler));
            mc_inputHitzone.RemoveEventListener(TouchEvent.TouchEnd, new TouchInputEvent.TouchInputDelegate(this.ActionTouchEndHandler));
        }

        private void ActionTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            UInt32 itemIndex = (UInt32)DoTouchBeginMotion(LocalPoint(TouchEventArgs<DisplayObject>.s_Position), 100.0f);
            if (_stage != null)
            {
                // Listening on the stage lets the release be caught even when the finger is lifted
                // outside this row.
                _stage.AddEventListener(TouchEvent.TouchEnd, new TouchInputEvent.TouchInputDelegate(StageCaptureTouchEndHandler), true, 1004);
            }

            Root.GameController.AudioManager.PlaySfx(AudioManager.PageInAudioId);
        }

        private void HitzoneTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // The team is looked up first by the bridge's arena team id for the selected slot. If
            // that finds nothing, it is looked up by the arena team name built from the same slot
            // id.
            int selectPlayerTeamID = PlayerData.GetSelectArenaPlayerTeamID();
            BridgeController bridgeController = Root.BridgeController;
            Game.PlayerProfileComponent.PlayerProfile currentPlayer = bridgeController.PlayerProfile.CurrentPlayer;
            PlayerTeam playerTeam = currentPlayer.GetTeam(bridgeController.AsyncPVPBridge.GetArenaTeamId(selectPlayerTeamID));

            if (playerTeam == null) // Bridge has no team, revert to old code and send name + id as team ID
            {
                playerTeam = currentPlayer.GetTeam(PlayerProfileHelper.GetTeamNameForArena(selectPlayerTeamID));
            }
                
            // The battle starts only when a team was found and its power is at least the arena
            // minimum. Otherwise the error panel shows.
            if (playerTeam != null && playerTeam.GetTeamPower(currentPlayer) >= bridgeController.AsyncPVPBridge.GetArenaMinTeamPower())
            {
                // The whole opponent VO is the event payload.
                bridgeController.GameController.EventDispatcher.DispatchEvent(ArenaPageController.OnStartArenaBattle, _opponentVO);
            }
            else
            {
                ((ArenaPage)Root.PageManager.CurrentPage).ShowErrorPanel(LocalizationManager.GetString(ConstantsLoc.TEAM_WEAK));
            }
        }

        private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            UInt32 itemIndex = (UInt32)DoTouchBeginMotion(LocalPoint(TouchEventArgs<Sprite>.s_Position), 100.0f);
            if (_stage != null)
            {
                _stage.AddEventListener(TouchEvent.TouchEnd, new TouchInputEvent.TouchInputDelegate(StageCaptureTouchEndHandler), true, 1004);
            }

            Root.GameController.AudioManager.PlaySfx(AudioManager.PageInAudioId);
        }

        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // This runs once per press: it cancels the hitzone's hold state, then unregisters
            // itself from the stage.
            UInt32 itemIndex = (UInt32)DoTouchEndMotion(touchEvent.Position);
            mc_inputHitzone.DispatchEvent(new TouchEventArgs(TouchEvent.TouchHoldCancel));
            _stage.RemoveEventListener(TouchEvent.TouchEnd, new TouchInputEvent.TouchInputDelegate(StageCaptureTouchEndHandler));

        }

        private void RefreshData()
        {
            if (_opponentVO != null && Root != null)
            {
                Game.PlayerProfileComponent.PlayerProfile currentPlayer = Root.BridgeController.PlayerProfile.CurrentPlayer;
                // If the player has more PVP points than the opponent, the reward comes from
                // GetOpponentPvpRange. Otherwise it equals the opponent's points. For example,
                // player 900 against opponent 1000 shows 1000.
                int trophies = 0;
                if (currentPlayer.GetCurrency(CurrencyType.PVP) > _opponentVO.PvpPoints)
                {
                    trophies = GetOpponentPvpRange();
                }
                else
                {
                    trophies = _opponentVO.PvpPoints;
                }

                mc_trophies.SetSprite(CurrencyIcon.CurrencyType.PVP);
                mc_pvpTokens.SetSprite(CurrencyIcon.CurrencyType.PVP);
                mc_rewardTrophies.SetSprite(CurrencyIcon.CurrencyType.PVP);
                tf_playerName.SetTextAndState(Function.Truncate(_opponentVO.PlayerName, 10, ".."));
                tf_level.SetTextAndState(_opponentVO.PlayerLevel.ToString());
                tf_trophies.SetTextAndState(_opponentVO.PvpPoints.ToString());
                tf_pvpTokens.SetTextAndState(_pvpTokens.ToString());
                tf_rewardTrophies.SetTextAndState(trophies.ToString());
                mc_repChampion.SetBitmap(CommonFunctions.GetAvatarIcon(_opponentVO.Avatar));
                mc_rewardHolder.Visible = true;
                // When special events are on, these lines overwrite the trophy and reward texts
                // set just above. They must stay after those calls to take effect.
                if (Root.BridgeController.EventsBridge.SpecialEventsEnabled)
                {
                    tf_trophies.SetText(UserInterfaceHelper.GetPvpTrophies(currentPlayer, _opponentVO.PvpPoints).ToString());
                    tf_rewardTrophies.SetText(UserInterfaceHelper.GetStandardPvpReward(currentPlayer, _opponentVO.PvpPoints).ToString());
                }

                // The same comparison as the reward rule above. Only opponents at or above the
                // player's points get the reputation-colored name. Otherwise the name keeps
                // whatever format it already has.
                if (currentPlayer.GetCurrency(CurrencyType.PVP) > _opponentVO.PvpPoints)
                {
                    mc_defeated.Visible = true;
                }
                else
                {
                    mc_defeated.Visible = false;

                    var labelFormat = tf_playerName.GetTextFormat();
                    Color nameColor = Constants.ReputationColor[_opponentVO.RepName];
                    labelFormat.Color = FlashConvert.StringToColor(ColorHelper.GetUIntColorString(nameColor));
                    tf_playerName.SetTextFormat(labelFormat);
                }

                // Repeat battles hide the token reward.
                if (_opponentVO.RepeatPvp)
                {
                    mc_pvpTokens.Visible = false;
                    tf_pvpTokens.Visible = false;
                }
                else
                {
                    mc_pvpTokens.Visible = true;
                    tf_pvpTokens.Visible = true;
                }

                mc_battleRating.SetPlayer(currentPlayer, _opponentVO);
            }
            else
            {
                // With no opponent or no Root, the reward holder and defeated marker are hidden.
                mc_rewardHolder.Visible = false;
                mc_defeated.Visible = false;
            }
        }
    }
}
