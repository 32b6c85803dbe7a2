namespace UserInterface.Menus.ActionResult.Controls
{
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
