using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// A player's slot in a MOBA team list: the player's name and champion, marked when it is the local
    /// player.
    /// </summary>
    public class MobaTeamLoadoutListItem : Sprite
    {
        private TextBase tf_playerName;
        private TextBase tf_championName;
        private Sprite mc_localPlayer;

        public MobaTeamLoadoutListItem()
        {
            InitSymbols();
        }

        public PlayerVO Player { get; private set; }

        /// <summary>
        /// A disabled slot takes no touch.
        /// </summary>
        public bool Disabled
        {
            get { return !MouseEnabled; }
            set { MouseEnabled = !value; }
        }

        /// <summary>
        /// Shows the player in the slot (the local player marked); an opponent or a bot shows its
        /// champion only.
        /// </summary>
        public void InitItem(PlayerVO player, bool isLocalPlayer, bool isOpponent, bool isBot)
        {
            Player = player;
            tf_playerName.Text = isOpponent || isBot ? string.Empty : player.PlayerName;
            tf_championName.Text = player.SelectedChampionVo != null ? player.SelectedChampionVo.ChampionName : string.Empty;
            mc_localPlayer.Visible = isLocalPlayer;
            Visible = true;
        }

        /// <summary>
        /// The slot is closed: it shows no player.
        /// </summary>
        public void Close()
        {
            Player = null;
            Visible = false;
        }
    }
}
