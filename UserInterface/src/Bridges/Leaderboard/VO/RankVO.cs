/*
 * Holds one leaderboard entry as a view object. The constructor fixes whether the entry's score is
 * shown, and read-write properties carry its id, rank, score, level, name and whether it is the
 * player's own. LeaderboardsBridge.ParseData builds one RankVO for each entry, passing the board's
 * DisplayScore flag and setting Rank, Score and Name.
 */
namespace UserInterface.Bridges.Leaderboard.VO
{
    /// <summary>
    /// One leaderboard entry. Every property has only a setter, so values can be written but not
    /// read back through them.
    /// </summary>
    public class RankVO : VariableObject
    {
        private string _id;

        private int _index;

        private int _totalEntries;

        private bool _isRanked;

        private int _rank;

        private int _score;

        private int _level;

        private string _strName;

        private string _portrait;

        private string _fakePortrait;

        private int _battleRating;

        private string _alias;

        private int _members;

        private string _guildName;

        private bool _isSelf;

        private bool _displayScore;

        /// <summary>
        /// displayScore is fixed at construction and can also be assigned later through
        /// DisplayScore.
        /// </summary>
        public RankVO(bool displayScore)
        {
            // ParseData passes the owning LeaderboardVO's DisplayScore, so every rank parsed into
            // one board shares the same flag.
            _displayScore = displayScore;
        }

        /// <summary>
        /// ParseData does not set Id, so a parsed entry keeps null here until a caller assigns one.
        /// </summary>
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

        /// <summary>
        /// The entry's other values as the leaderboard sends them, by position.
        /// </summary>
        public Newtonsoft.Json.Linq.JArray data { get; set; }

        public int Index
        {
            set
            {
            }
        }

        public int TotalEntries
        {
            set
            {
            }
        }

        public bool IsRanked
        {
            set
            {
            }
        }

        /// <summary>
        /// ParseData copies the entry's Rank unchanged, with no range check; a rank of 0 stays 0.
        /// </summary>
        public int Rank
        {
            get
            {
                return _rank;
            }
            set
            {
                _rank = value;
            }
        }

        /// <summary>
        /// The score is stored even when the entry was built with displayScore false. Nothing in
        /// this class links the score to the flag.
        /// </summary>
        public int Score
        {
            get
            {
                return _score;
            }
            set
            {
                _score = value;
            }
        }

        /// <summary>
        /// ParseData never fills Level, so parsed entries read 0 here unless a caller assigns it.
        /// </summary>
        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }

        public string Name
        {
            get
            {
                return _strName;
            }
            set
            {
                _strName = value;
            }
        }

        public string Portrait
        {
            set
            {
            }
        }

        public string FakePortrait
        {
            set
            {
            }
        }

        public int BattleRating
        {
            set
            {
            }
        }

        public string Alias
        {
            set
            {
            }
        }

        public int Members
        {
            set
            {
            }
        }

        public string GuildName
        {
            set
            {
            }
        }

        /// <summary>
        /// ParseData leaves this unset, so every parsed entry reports false until a caller marks
        /// the player's own row.
        /// </summary>
        public bool IsSelf
        {
            get
            {
                return _isSelf;
            }
            set
            {
                _isSelf = value;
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
