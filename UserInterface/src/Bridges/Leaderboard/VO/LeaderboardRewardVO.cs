using System.Collections.Generic;

namespace UserInterface.Bridges.Leaderboard.VO
{
    /// <summary>
    /// The rewards of a range of a leaderboard's ranks: its first and last rank, its badges' images, the
    /// rewarded entries and the tier's value.
    /// </summary>
    public class LeaderboardRewardVO
    {
        public int StartRank { get; set; }

        public int EndRank { get; set; }

        public List<string> SimpleBadges { get; set; } = new List<string>();

        public List<RankVO> Items { get; set; } = new List<RankVO>();

        public int Value { get; set; }
    }
}
