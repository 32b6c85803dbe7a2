namespace UserInterface.Menus.ActionResult.Controls
{
    using System.Collections.Generic;
    using Bridges.AsyncPVP;
    using Bridges.AsyncPVP.VO;
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Components;
    using UserInterface.Controls.CommonMisc;

    /// <summary>
    /// One side of the arena result panel, showing a player's name, level and trophy count plus a
    /// score difference taken from an AsyncOpponentVO.
    /// </summary>
    public class ArenaScoreItem : Sprite
    {
        private int _scoreDifference;
        private AsyncOpponentVO _asyncPvpVO;
        private TextBase tf_playerName;
        private TextBase tf_level;
        private CurrencyIcon mc_trophies;
        private TextBase tf_trophies;

        public AsyncOpponentVO AsyncPvpVo
        {
            set
            {
            }
        }
        public int ScoreDifference
        {
            set
            {
            }
        }

        public string AvatarPath
        {
            set
            {
            }
        }

        public AssetBase AssetBackground
        {
            set
            {
            }
        }

        private async void LoadPortrait(string value)
        {
        }

        private void RefreshDisplay()
        {
        }
    }

    /// <summary>
    /// Arena result panel holding the player and opponent items. Defeat finds it as
    /// "mcArenaRanking" and hides it for non-arena missions or a zero score.
    /// </summary>
    public class ArenaScore : ContainerBase
    {
        private AsyncPVPBridge _arenaBridge;
        private ArenaScoreItem mc_playerArenaScoreItem;
        private ArenaScoreItem mc_opponentArenaScoreItem;

        public ArenaScoreItem PlayerArenaScoreItem
        {
            set
            {
            }
        }

        public ArenaScoreItem OpponentArenaScoreItem
        {
            set
            {
            }
        }

        /// <summary>
        /// Whether a winner's score plays the victory sound as it shows.
        /// </summary>
        public bool ShowVictorySFX { get; set; }

        /// <summary>
        /// The fight's arena score: its change (-1 for none: the score hides), the player's side
        /// winning or not, the mission's kind (face to face, or against a rival) and whether it was
        /// cheated (no change counts); the callback runs once it is shown.
        /// </summary>
        public void Init(int scoreDelta = 0, System.Action<object> callback = null, bool isWinner = false, UserInterface.Controls.Broadcast.ConsumableBroadcastMessage.MissionType missionType = UserInterface.Controls.Broadcast.ConsumableBroadcastMessage.MissionType.PVP, bool isCheated = false)
        {
            Visible = scoreDelta >= 0;
            if (mc_playerArenaScoreItem != null)
                mc_playerArenaScoreItem.ScoreDifference = isCheated ? 0 : scoreDelta;
            if (isWinner && ShowVictorySFX && Visible)
                (UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(Bridges.Sound.SoundBridge)) as Bridges.Sound.SoundBridge)?.PlaySFX(missionType == UserInterface.Controls.Broadcast.ConsumableBroadcastMessage.MissionType.PVP ? "SFX_UI_PVP_ARENA_WIN" : "SFX_UI_RIVAL_WIN");
            callback?.Invoke(this);
        }

        /// <summary>
        /// The score's tweens end.
        /// </summary>
        public void Kill()
        {
            UserInterface.Utilities.TweenMax.KillAllByTarget(this);
        }

        protected override void Init()
        {
        }

        protected override void Destroy()
        {
        }

        protected override void RegisterEventListeners()
        {
        }

        protected override void UnregisterEventListeners()
        {
        }

        public override void Show()
        {
        }
    }
}
