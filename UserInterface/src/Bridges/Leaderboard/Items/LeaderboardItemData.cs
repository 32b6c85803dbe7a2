using UserInterface.Bridges.Leaderboard.VO;

namespace UserInterface.Bridges.Leaderboard.Items
{
    /// <summary>
    /// One row of a leaderboard's list: its rank.
    /// </summary>
    public class LeaderboardItemData
    {
        public RankVO Rank;
    }
}
