/*
 * Shows a row in the arena revenge list for an opponent from an earlier match: their name,
 * trophies, match time and avatar, and the trophies won or lost in that match. Data comes in
 * through the OpponentVO setter and is drawn by RefreshData, which also runs each time the row is
 * added to the stage. The hit zone's tap, begin and end listeners are attached with the stage and
 * removed with it. A tap finds the player's selected arena team, then either starts a battle
 * against this opponent through AsyncPVPBridge or shows the Arena menu's error panel.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.OnlinePlatform;


using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonMisc;
using UserInterface.Data;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Bridges.Sound;
using Ixtarex.Engine;
// The bridges' holder is the UI's root; the arena's screen is the Arena menu, a team the player's loadout.
using BridgeController = UserInterface.Managers.RootManager;
using ArenaPage = UserInterface.Menus.Arena.Arena;
using PlayerTeam = Game.PlayerProfileComponent.Loadout;

namespace UserInterface.Menus.Arena.Controls
{
    [FastAccessProvider]
    public class ArenaRevengeItem : Sprite
    {
        public delegate void StartBattleDelegate(AsyncOpponentVO vo);

        public Ixtarex.Engine.UI.Flash.Geom.Rectangle BoundsRect { get; protected set; }

        /// <summary>
        /// Kept from AddedToStage to RemovedFromStage; ActionTouchEndHandler subscribes to its
        /// captured touch end only while it is set.
        /// </summary>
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

        public RevengeOpponentVO OpponentVO
        {
            set
            {
                // A null value is ignored, leaving the previous opponent on the row.
                if (value != null)
                {
                    _opponentVO = value;
                    RefreshData();
                }
            }
        }

        public ArenaRevengeItem() : base()
        {
            InitSymbols();
            this.mc_repChampion.Cast<BitmapBase>();
            // A desaturated copy of the avatar symbol's bitmap is added as a child of
            // mc_repChampion.
            var hitZoneBitmap = new Bitmap(mc_repChampion.BitmapData);
            Colorize.Desaturate(hitZoneBitmap);
            mc_repChampion.AddChild(hitZoneBitmap);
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

            // The match result block stays hidden until a won match is shown.
            this.mc_matchResultHolder.Visible = false;

            AddedToStage += this.AddedToStageHandler;
            RemovedFromStage += this.RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            _stage = Stage;
            RefreshData();
            mc_inputHitzone.TouchTap += HitzoneTapHandler;
            // Touch begin and touch end both go to ActionTouchEndHandler, so each one subscribes
            // the stage capture and plays the sound.
            mc_inputHitzone.TouchBegin += ActionTouchEndHandler;
            mc_inputHitzone.TouchEnd += ActionTouchEndHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // Cleared so that later touches do not subscribe to a stage the row has left.
            _stage = null;
            mc_inputHitzone.TouchTap -= HitzoneTapHandler;
            mc_inputHitzone.TouchBegin -= ActionTouchEndHandler;
            mc_inputHitzone.TouchEnd -= ActionTouchEndHandler;
        }

        private void HitzoneTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // Uses the same team lookup as the attack rows: the bridge's arena team id first, then
            // the name from PlayerProfileHelper.
            int selectPlayerTeamID = PlayerData.GetSelectArenaPlayerTeamID();
            BridgeController bridgeController = RootManager.Instance;
            Game.PlayerProfileComponent currentPlayer = bridgeController.Profile;
            PlayerTeam playerTeam = currentPlayer.LoadoutInfos?.GetValueOrDefault(AsyncPVPBridge.Instance.GetArenaTeamId(selectPlayerTeamID));

            if (playerTeam == null) // Bridge has no team, revert to old code and send name + id as team ID
            {
                playerTeam = currentPlayer.LoadoutInfos?.GetValueOrDefault(PlayerProfileHelper.GetTeamNameForArena(selectPlayerTeamID));
            }
                
            // The battle starts only when a team was found and the player's battle rating (the
            // strength of its loadout) is at least the arena minimum. Otherwise the error panel shows.
            if (playerTeam != null && currentPlayer.BattleRating >= AsyncPVPBridge.Instance.GetArenaMinTeamPower())
            {
                // The payload is the revenge entry as an opponent, so the battle starts on the
                // same type that attack rows send.
                AsyncPVPBridge.Instance.StartArenaBattle(_opponentVO);
            }
            else
            {
                ((ArenaPage)bridgeController.CurrentMenu).ShowErrorPanel(LocalizationManager.GetString(ConstantsLoc.TEAM_WEAK));
            }
        }

        private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_stage != null)
            {
                // Subscribing to the stage's captured touch end lets StageCaptureTouchEndHandler
                // turn the next end into a cancel on the hit zone.
                _stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
            }

            (RootManager.Instance.BridgesByType.GetValueOrDefault(typeof(SoundBridge)) as SoundBridge)?.PlaySFX(SoundEffectsConstants.PAGE_IN);
        }

        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Sends the hit zone a cancel with the same touch id and stage position; the handler
            // then removes itself, so one subscription handles one end.
            mc_inputHitzone.DispatchTouchCancel(new TouchEventArgs(TouchEventArgs.TouchType.TYPE_TOUCHCANCEL, touchEvent.TouchId, touchEvent.LocationInStage));
            _stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;

        }

        private void RefreshData()
        {
            if (_opponentVO != null && RootManager.Instance != null)
            {
                // Both icons show the PVP trophy currency.
                mc_trophies.Currency = AsyncPVPBridge.Instance.PVPTrophy;
                mc_matchTrophies.Currency = AsyncPVPBridge.Instance.PVPTrophy;
                // Truncated with a limit of 10 and ".." as the marker, as on the attack rows.
                tf_playerName.SetText(UserInterfaceHelper.Truncate(_opponentVO.PlayerName, 10, ".."));
                tf_trophies.SetText(_opponentVO.Score.ToString());
                // The match time is shown in its type's default ToString form.
                tf_dateTime.SetText(_opponentVO.MatchTime.ToString());
                mc_repChampion.LoadBitmap(_opponentVO.AvatarPath);
                // The name stays white.
                Color nameColor = Color.White;
                // A won match shows the defeated mark, the trophy icon and the result block, with
                // the match points unchanged.
                if (_opponentVO.IsWon)
                {
                    mc_defeated.Visible = true;
                    mc_trophies.Visible = true;
                    mc_matchResultHolder.Visible = true;
                    tf_matchResult.SetText(LocalizationManager.GetString(ConstantsLoc.DEFEATED));
                    tf_matchTrophies.SetText(_opponentVO.MatchScore.ToString());
                }

                else
                {
                    // A lost match changes only the texts; visibility stays as the constructor or
                    // an earlier won refresh left it, so on a first refresh the block remains
                    // hidden.
                    tf_matchResult.SetText(LocalizationManager.GetString(ConstantsLoc.DEFEATED_BY));
                    // A lost entry shows the points as negative. For example, MatchScore 25 shows
                    // "-25".
                    tf_matchTrophies.SetText((-1 * _opponentVO.MatchScore).ToString());
                }

                tf_playerName.TextColor = nameColor.Pack;
            }
            else
            {
                // Without data, the result block, trophy icon and defeated mark are hidden, and
                // the texts keep what they showed.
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
