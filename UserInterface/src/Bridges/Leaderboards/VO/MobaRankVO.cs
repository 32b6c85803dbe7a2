/*
 * A rank row that adds a trophy value to RankVO, with the same score-display flag.
 */
using UserInterface.Bridges.Leaderboard.VO;

namespace UserInterface.Bridges.Leaderboards.VO
{
    public class MobaRankVO : RankVO
    {
        private int _trophy;

        public MobaRankVO(bool displayScore) : base(displayScore)
        {
        }

        public int Trophy
        {
            set
            {
            }
        }
    }
}
