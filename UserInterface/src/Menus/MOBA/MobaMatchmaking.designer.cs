using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// The matchmaking screen's timeline members: its pop-ups (a player's runes), and what it was opened
    /// with.
    /// </summary>
    public partial class MobaMatchmaking
    {
        private Sprite mc_popUps;

        /// <summary>
        /// The params the screen was opened with, as its caller handed them.
        /// </summary>
        private object _externalParam;

        /// <summary>
        /// The party goes to the matchmaker again (its search was cancelled).
        /// </summary>
        private void StartMatchmakingAgain()
        {
            _mobaBridge.FindArenaBattle(null);
        }
    }
}
