/*
 * Holds one leaderboard for the UI: its id, its position, its parsed rank rows and whether scores
 * are shown. The score flag is fixed by the constructor. The bridge builds one of these per
 * defined leaderboard, tags each with its index, and later fills Ranks from a fetched reply.
 */
using System.Collections.Generic;

namespace UserInterface.Bridges.Leaderboard.VO
{
    public class LeaderboardVO
    {
        private string _id;

        private string _strLabel;

        private string _strDescription;

        /// <summary>
        /// Position of this board in the component's leaderboard list, as set by the bridge's Init.
        /// The bridge uses it as the tab index when it requests this board again.
        /// </summary>
        public int index;

        public RankVO Rank;

        /// <summary>
        /// The path of the leaderboard's (its league's) picture.
        /// </summary>
        public string image;

        /// <summary>
        /// Stays null until a successful fetch is parsed. Readers such as GetLeaderboardList treat
        /// null as an empty list.
        /// </summary>
        private List<RankVO> _ranks;

        private bool _displayScore;

        /// <summary>
        /// The flag given here is also passed to every RankVO parsed into Ranks.
        /// </summary>
        public LeaderboardVO(bool displayScore)
        {
            _displayScore = displayScore;
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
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
            get
            {
                return _ranks;
            }
            set
            {
                _ranks = value;
            }
        }

        public bool DisplayScore
        {
            get
            {
                return _displayScore;
            }
            set
            {
            }
        }
    }
}
