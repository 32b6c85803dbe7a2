using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Leaderboard.VO;

namespace UserInterface.Menus.Leaderboards.Controls
{
    /// <summary>
    /// One tab of the leaderboards menu: the leaderboard it shows.
    /// </summary>
    public class LeaderboardTabIcon : Sprite
    {
        public LeaderboardVO LeaderboardVO { get; private set; }

        /// <summary>
        /// The tab shows that leaderboard.
        /// </summary>
        public void Setup(LeaderboardVO leaderboardVO)
        {
            LeaderboardVO = leaderboardVO;
        }
    }
}
