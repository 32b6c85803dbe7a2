/*
 * Shows a single opponent row in the arena attack list. It displays the opponent's name, level,
 * trophies, avatar and battle rating, plus the trophy and token reward for beating them, and it
 * starts a battle when its hit zone is tapped. Data arrives through the OpponentVO and PvpTokens
 * setters and is drawn by RefreshData, which also runs each time the row is added to the stage.
 * Touch listeners on mc_inputHitzone exist only between AddedToStage and RemovedFromStage, and the
 * row keeps its stage reference for the same span. A tap looks up the player's selected arena team
 * in the profile, then either asks AsyncPVPBridge to start the battle or shows the Arena menu's
 * error panel.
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
using UserInterface.Controls.FreemiumBar.Controls;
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
    public partial class ArenaAttackItem : Sprite
    {
        public Rectangle BoundsRect { get; protected set; }

        /// <summary>
        /// The stage this row sits on, taken in AddedToStageHandler and cleared in
        /// RemovedFromStageHandler; the touch handlers subscribe to its CaptureTouchEnd only while
        /// it is set.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Display.Stage _stage;

        private AsyncOpponentVO _opponentVO;
        /// <summary>
        /// Token count shown in tf_pvpTokens; only RefreshData reads it.
        /// </summary>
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

        public AsyncOpponentVO OpponentVO
        {
            set
            {
                // A null opponent is ignored, so the row keeps showing the previous one instead of
                // being cleared.
                if (value != null)
                {
                    _opponentVO = value;
                    RefreshData();
                }
            }
        }

        public int PvpTokens
        {
            // Stores the count without redrawing, so it appears on the next RefreshData; set it
            // before OpponentVO, or before the row is added to the stage.
            set { _pvpTokens = value; }
        }

        public ArenaAttackItem() : base()
        {
            InitSymbols();
            this.mc_repChampion.Cast<BitmapBase>();
            // A desaturated copy of the avatar symbol's bitmap, taken at construction, is added as
            // a child of mc_repChampion.
            var hitZoneBitmap = new Bitmap(mc_repChampion.BitmapData);
            Colorize.Desaturate(hitZoneBitmap);
            mc_repChampion.AddChild(hitZoneBitmap);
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

            // The reward block stays hidden until RefreshData has an opponent to show.
            this.mc_rewardHolder.Visible = false;

            // Touch listeners are attached and detached with the stage, so a row that is off the
            // stage holds no hit zone subscriptions.
            AddedToStage += this.AddedToStageHandler;
            RemovedFromStage += this.RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            _stage = Stage;
            // Redraws on each add, which picks up a PvpTokens value set after OpponentVO.
            RefreshData();
            mc_inputHitzone.TouchBegin += this.ActionTouchBeginHandler;
            mc_inputHitzone.TouchTap += this.HitzoneTapHandler;
            mc_inputHitzone.TouchEnd += this.ActionTouchEndHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // Cleared so that later touch handlers skip subscribing to a stage the row has left.
            _stage = null;
            mc_inputHitzone.TouchBegin -= this.ActionTouchBeginHandler;
            mc_inputHitzone.TouchTap -= this.HitzoneTapHandler;
            mc_inputHitzone.TouchEnd -= this.ActionTouchEndHandler;
        }

        private void ActionTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // Subscribing to the stage's captured touch end lets StageCaptureTouchEndHandler turn
            // the next end into a cancel on the hit zone; the sound plays even when the row has no
            // stage.
            if (_stage != null)
            {
                _stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
            }

            (RootManager.Instance.BridgesByType.GetValueOrDefault(typeof(SoundBridge)) as SoundBridge)?.PlaySFX(SoundEffectsConstants.PAGE_IN);
        }

        private void HitzoneTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // The player's selected arena team number, read from saved player data, is the key for
            // both loadout lookups below.
            int selectPlayerTeamID = PlayerData.GetSelectArenaPlayerTeamID();
            BridgeController bridgeController = RootManager.Instance;
            Game.PlayerProfileComponent currentPlayer = bridgeController.Profile;
            // A null LoadoutInfos leaves playerTeam null, so the tap ends in the error panel.
            PlayerTeam playerTeam = currentPlayer.LoadoutInfos?.GetValueOrDefault(AsyncPVPBridge.Instance.GetArenaTeamId(selectPlayerTeamID));

            if (playerTeam == null) // Bridge has no team, revert to old code and send name + id as team ID
            {
                playerTeam = currentPlayer.LoadoutInfos?.GetValueOrDefault(PlayerProfileHelper.GetTeamNameForArena(selectPlayerTeamID));
            }
                
            // The battle starts only when a team was found and the player's battle rating (the
            // strength of its loadout) is at least the arena minimum. Otherwise the error panel shows.
            if (playerTeam != null && currentPlayer.BattleRating >= AsyncPVPBridge.Instance.GetArenaMinTeamPower())
            {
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
                _stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
            }

            (RootManager.Instance.BridgesByType.GetValueOrDefault(typeof(SoundBridge)) as SoundBridge)?.PlaySFX(SoundEffectsConstants.PAGE_IN);
        }

        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The captured end is sent to the hit zone as a touch cancel carrying the same touch
            // id and stage position.
            mc_inputHitzone.DispatchTouchCancel(new TouchEventArgs(TouchEventArgs.TouchType.TYPE_TOUCHCANCEL, touchEvent.TouchId, touchEvent.LocationInStage));
            // The handler removes itself, so one subscription handles one captured touch end.
            _stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;

        }

        private void RefreshData()
        {
            // Both the opponent and the root manager are needed, since the player's trophies come
            // from the root's profile.
            if (_opponentVO != null && RootManager.Instance != null)
            {
                Game.PlayerProfileComponent currentPlayer = RootManager.Instance.Profile;
                // If the player has more PVP points than the opponent, the reward comes from
                // the points a win is expected to bring. Otherwise it equals the opponent's points. For example,
                // player 900 against opponent 1000 shows 1000.
                int trophies = 0;
                // For example, a player with 1200 trophies against an opponent with 1000 sees the
                // opponent's ExpectedScore as the reward.
                if (currentPlayer.GetCurrencyAmount(AsyncPVPBridge.Instance.PVPTrophy) > _opponentVO.Score)
                {
                    trophies = _opponentVO.ExpectedScore;
                }
                else
                {
                    trophies = _opponentVO.Score;
                }

                // All three icons show the PVP trophy currency, the token icon included.
                mc_trophies.Currency = AsyncPVPBridge.Instance.PVPTrophy;
                mc_pvpTokens.Currency = AsyncPVPBridge.Instance.PVPTrophy;
                mc_rewardTrophies.Currency = AsyncPVPBridge.Instance.PVPTrophy;
                // Names go through Truncate with a limit of 10 and ".." as the marker.
                tf_playerName.SetText(UserInterfaceHelper.Truncate(_opponentVO.PlayerName, 10, ".."));
                tf_level.SetText(_opponentVO.Level.ToString());
                tf_trophies.SetText(_opponentVO.Score.ToString());
                tf_pvpTokens.SetText(_pvpTokens.ToString());
                tf_rewardTrophies.SetText(trophies.ToString());
                mc_repChampion.LoadBitmap(_opponentVO.AvatarPath);
                mc_rewardHolder.Visible = true;

                // The same comparison as the reward rule above.
                if (currentPlayer.GetCurrencyAmount(AsyncPVPBridge.Instance.PVPTrophy) > _opponentVO.Score)
                {
                    // With 1200 trophies against 1000 the defeated mark shows; with equal
                    // trophies, 1000 against 1000, it stays hidden and the reward is the
                    // opponent's Score.
                    mc_defeated.Visible = true;
                }
                else
                {
                    mc_defeated.Visible = false;
                }

                // Repeat battles (an opponent whose attempts are used up) hide the token reward.
                if (_opponentVO.IsAttemptMaxed)
                {
                    mc_pvpTokens.Visible = false;
                    tf_pvpTokens.Visible = false;
                }
                else
                {
                    mc_pvpTokens.Visible = true;
                    tf_pvpTokens.Visible = true;
                }

                // This is the opponent's battle rating, not the player's.
                mc_battleRating.BattleRatingAmount = _opponentVO.BattleRating;
            }
            else
            {
                // Without an opponent or a root manager, the row hides its reward block and
                // defeated mark but leaves its text fields as they were.
                mc_rewardHolder.Visible = false;
                mc_defeated.Visible = false;
            }
        }
    }
}
