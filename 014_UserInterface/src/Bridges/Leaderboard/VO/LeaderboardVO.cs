using System.Collections.Generic;

namespace UserInterface.Bridges.Leaderboard.VO
{
    /// <summary>
    /// Unlike RankVO, this class does not derive from VariableObject.
    /// </summary>
    public class LeaderboardVO
    {
        private string _id;

        private string _strLabel;

        private string _strDescription;

        /// <summary>
        /// index and Rank are public fields, so they can be read and written directly, unlike the
        /// setter-only properties.
        /// </summary>
        public int index;

        public RankVO Rank;

        private List<RankVO> _ranks;

        private bool _displayScore;

        /// <summary>
        /// displayScore is given at construction and can also be assigned later.
        /// </summary>
        public LeaderboardVO(bool displayScore)
        {
        }

        public string Id
        {
            set
            {
            }
        }

        public string Label
        {
            set
            {
            }
        }

        public string Description
        {
            set
            {
            }
        }

        public List<RankVO> Ranks
        {
            set
            {
            }
        }

        public bool DisplayScore
        {
            set
            {
            }
        }
    }
}
