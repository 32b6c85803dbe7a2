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
using UserInterface.Data;
using UserInterface.Managers;
using Ixtarex.Engine;

namespace UserInterface.Menus.Arena.Controls
{
    /// <summary>
    /// A row in the revenge list for a player who attacked us. Tapping it starts a battle against
    /// that player, but only if the selected arena team is strong enough.
    /// </summary>
    [FastAccessProvider]
    public class ArenaRevengeItem : Sprite
    {
        public delegate void StartBattleDelegate(AsyncOpponentVO vo);

        public Ixtarex.Engine.UI.Flash.Geom.Rectangle BoundsRect { get; protected set; }

        private Ixtarex.Engine.UI.Flash.Display.Stage _stage;
        private RevengeOpponentVO _opponentVO;

        // Containers
        private Sprite mc_defeated;
        private BitmapBase mc_repChampion;
        // TextFields
        private TextBase tf_playerName;
        private TextBase tf_dateTime;
        // Misc
        private CurrencyIcon mc_trophies;
        private TextBase tf_trophies;
        // Win Reward Holder
        private Sprite mc_matchResultHolder;
        private TextBase tf_revenge;
        // Hitzone
        private Sprite mc_inputHitzone;
        // Lose Reward Holder
        private TextBase tf_matchResult;
        private CurrencyIcon mc_matchTrophies;
        private TextBase tf_matchTrophies;

        /// <summary>
        /// Null is ignored, so the row keeps showing its previous opponent.
        /// </summary>
        public RevengeOpponentVO OpponentVO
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

        public ArenaRevengeItem() : base()
        {
            this.mc_repChampion.Cast<BitmapBase>();
            // A grayscale copy of the portrait bitmap is added as a child of the portrait frame.
            var hitZoneBitmap = new Bitmap(mc_repChampion.BitmapData);
            hitZoneBitmap.ApplyGrayscaleFilter();
            mc_repChampion.Frame.AddChild(hitZoneBitmap);
            this.tf_playerName.Cast<TextBase>();
            this.tf_dateTime.Cast<TextBase>();
            this.mc_trophies.Cast<CurrencyIcon>();
            this.tf_trophies.Cast<TextBase>();
            this.tf_revenge.Cast<TextBase>();
            this.tf_matchResult.Cast<TextBase>();
            this.mc_matchTrophies.Cast<CurrencyIcon>();
            this.tf_matchTrophies.Cast<TextBase>();
            this.mc_inputHitzone.Cast<Sprite>();
            this.mc_defeated.Cast<Sprite>();
            this.mc_matchResultHolder.Cast<Sprite>();

            // The result holder stays hidden until RefreshData sees a Win outcome.
            this.mc_matchResultHolder.Visible = false;

            AddEventListener("addedToStage", this.AddedToStageHandler);
            AddEventListener("removedFromStage", this.RemovedFromStageHandler);
        }

        /// <summary>
        /// Root can still be null before the item is on stage, and RefreshData does nothing without
        /// it. That is why the refresh is repeated here.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            // The stage is cached so the touch handlers can attach a stage-level touch-end
            // listener while this item is shown.
            _stage = Stage;
            RefreshData();
            mc_inputHitzone.AddEventListener(TouchEvent.Tap, new TouchInputEvent.TouchInputDelegate(HitzoneTapHandler), false, 0);
            mc_inputHitzone.AddEventListener(TouchEvent.TouchBegin, new TouchInputEvent.TouchInputDelegate(ActionTouchEndHandler), false, 0);
            mc_inputHitzone.AddEventListener(TouchEvent.TouchEnd, new TouchInputEvent.TouchInputDelegate(ActionTouchEndHandler), false, 0);
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // New delegates can be passed to RemoveEventListener: delegates for the same method on
            // the same instance compare equal, so these match the ones added on stage.
            _stage = null;
            mc_inputHitzone.RemoveEventListener(TouchEvent.Tap, new TouchInputEvent.TouchInputDelegate(HitzoneTapHandler));
            mc_inputHitzone.RemoveEventListener(TouchEvent.TouchBegin, new TouchInputEvent.TouchInputDelegate(ActionTouchEndHandler));
            mc_inputHitzone.RemoveEventListener(TouchEvent.TouchEnd, new TouchInputEvent.TouchInputDelegate(ActionTouchEndHandler));
        }

        private void HitzoneTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // The team is looked up first by the id the bridge gives for the selected arena slot.
            // If that finds nothing, it is looked up by the arena team name built from the same
            // slot id.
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
                // The payload is the revenge entry's OpponentData, so the start-battle event gets
                // the same type that attack rows send.
                bridgeController.GameController.EventDispatcher.DispatchEvent(ArenaPageController.OnStartArenaBattle, _opponentVO.OpponentData);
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
                // Listening on the stage lets the release be caught even when the finger is lifted
                // outside this row.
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

        /// <summary>
        /// With no opponent or no Root, the result holder, trophy icon and defeated marker are
        /// hidden.
        /// </summary>
        private void RefreshData()
        {
            if (_opponentVO != null && Root != null)
            {
                mc_trophies.SetSprite(CurrencyIcon.CurrencyType.PVP);
                mc_matchTrophies.SetSprite(CurrencyIcon.CurrencyType.PVP);
                // Names longer than 10 characters are cut and end in "..".
                tf_playerName.SetTextAndState(Function.Truncate(_opponentVO.OpponentData.playerName, 10, ".."));
                tf_trophies.SetTextAndState(_opponentVO.OpponentData.pvpPts.ToString());
                tf_dateTime.SetTextAndState(_opponentVO.Date);
                mc_repChampion.SetBitmap(CommonFunctions.GetAvatarIcon(_opponentVO.OpponentData.avatar));
                // The name stays white unless the outcome is Win. In that case it takes the
                // opponent's reputation color.
                Color nameColor = Color.White;
                if (_opponentVO.Outcome == RevengeOpponentVO.Win)
                {
                    mc_defeated.Visible = true;
                    mc_trophies.Visible = true;
                    mc_matchResultHolder.Visible = true;
                    tf_matchResult.SetText(LocalizationManager.GetString(ConstantsLoc.DEFEATED));
                    tf_matchTrophies.SetText(_opponentVO.PvpPoints.ToString());
                    nameColor = Constants.ReputationColor[_opponentVO.OpponentData.repName];
                }

                else if (_opponentVO.Outcome == RevengeOpponentVO.Lose)
                {
                    tf_matchResult.SetText(LocalizationManager.GetString(ConstantsLoc.DEFEATED_BY));
                    // A lost entry shows the points as negative. For example, PvpPoints 25 shows
                    // "-25".
                    tf_matchTrophies.SetText((-1 * _opponentVO.PvpPoints).ToString());
                }

                var labelFormat = tf_playerName.GetTextFormat();
                labelFormat.Color = FlashConvert.StringToColor(ColorHelper.GetUIntColorString(nameColor));
                tf_playerName.SetTextFormat(labelFormat);
            }
            else
            {
                mc_matchResultHolder.Visible = false;
                mc_trophies.Visible = false;
                mc_defeated.Visible = false;
            }
        }

        private void ArenaChampionItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }
    }
}
