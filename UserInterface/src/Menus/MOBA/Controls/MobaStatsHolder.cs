using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// The player's MOBA statistics in the lobby: the matches won and lost.
    /// </summary>
    public class MobaStatsHolder : Sprite
    {
        private TextBase tf_wins;
        private TextBase tf_losses;

        public MobaStatsHolder()
        {
            InitSymbols();
        }

        /// <summary>
        /// Shows the wins and losses the multiplayer bridge counted.
        /// </summary>
        public void UpdateData()
        {
            MultiplayerBridge bridge = MultiplayerBridge.Instance;
            if (bridge == null)
                return;
            tf_wins.Text = bridge.MobaWins.ToString("N0");
            tf_losses.Text = bridge.MobaLosses.ToString("N0");
        }
    }
}
