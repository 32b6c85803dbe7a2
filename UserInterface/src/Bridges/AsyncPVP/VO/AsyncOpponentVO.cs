/*
 * Holds the values an arena opponent entry displays, as private fields behind properties. The
 * constructor copies them from an ArenaOpponent: name, avatar, level, score, battle rating and
 * leader index come from its nested ArenaOpponentInfo, and the rest come from the opponent itself.
 * Some properties can be read from outside and others can only be written. RevengeOpponentVO
 * derives from this class and passes its own record to this constructor.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using static Game.PlayerProfileComponent;

namespace UserInterface.Bridges.AsyncPVP.VO
{
    /// <summary>
    /// Display data for one arena opponent, filled field by field from an ArenaOpponent.
    /// </summary>
    public class AsyncOpponentVO : VariableObject
    {
        private string uniqueID;
        private string avatarPath;
        private string fakeAvatarPath;
        private string playerName;
        private int level;
        private int rank;
        private int score;
        private bool isDefeated;
        private bool isAttemptMaxed;
        private int battleRating;
        private int expectedScore;
        /// <summary>
        /// The league table entry is kept by reference, so it is the same object the opponent
        /// carries.
        /// </summary>
        private ArenaTableComponent.LeagueInfo league;
        /// <summary>
        /// The assigned list is stored without copying, so later changes to the opponent's list
        /// also show here.
        /// </summary>
        private List<ChampionVO> loadout;
        /// <summary>
        /// Copied from the info's DefenseLeaderTraitIdx.
        /// </summary>
        private int leaderIndex;

        public string UniqueID
        {
            get { return uniqueID; }
            set { uniqueID = value; }
        }

        public string AvatarPath
        {
            get { return avatarPath; }
            set { avatarPath = value; }
        }

        public string FakeAvatarPath
        {
            set { fakeAvatarPath = value; }
        }

        public string PlayerName
        {
            get { return playerName; }
            set { playerName = value; }
        }

        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        public int Rank
        {
            set { rank = value; }
        }

        public int Score
        {
            get { return score; }
            set { score = value; }
        }

        public bool IsDefeated
        {
            set { isDefeated = value; }
        }

        public bool IsAttemptMaxed
        {
            get { return isAttemptMaxed; }
            set { isAttemptMaxed = value; }
        }

        public int BattleRating
        {
            get { return battleRating; }
            set { battleRating = value; }
        }

        public int ExpectedScore
        {
            get { return expectedScore; }
            set { expectedScore = value; }
        }

        public ArenaTableComponent.LeagueInfo League
        {
            set { league = value; }
        }

        public List<ChampionVO> Loadout
        {
            set { loadout = value; }
        }

        public int LeaderIndex
        {
            set { leaderIndex = value; }
        }


        /// <summary>
        /// Null data is also the default, so "new AsyncOpponentVO()" leaves every field at its
        /// default: null strings, null league and loadout, zero numbers and false flags.
        /// </summary>
        public AsyncOpponentVO(ArenaOpponent data = null)
        {
            if (data == null)
            {
                return;
            }
            // Every property is set-only, so the values can only be written through these setters.
            UniqueID = data.FedId;
            // ArenaOpponentInfo is read without a null check. A null info throws here, after
            // UniqueID has already been set.
            AvatarPath = data.ArenaOpponentInfo.Avatar;
            // The fake path is stored separately, so AvatarPath always holds the info's avatar.
            FakeAvatarPath = data.FakeAvatarPath;
            PlayerName = data.ArenaOpponentInfo.PlayerName;
            Level = data.ArenaOpponentInfo.Level;
            // Rank, expected score, league, loadout and both flags come from the opponent, not
            // from its info.
            Rank = data.Rank;
            Score = data.ArenaOpponentInfo.Score;
            BattleRating = data.ArenaOpponentInfo.BattleRating;
            ExpectedScore = data.ExpectedScore;
            League = data.league;
            Loadout = data.Loadout;
            LeaderIndex = data.ArenaOpponentInfo.DefenseLeaderTraitIdx;
            IsDefeated = data.IsDefeated;
            IsAttemptMaxed = data.IsAttemptMaxed;
        }
    }
}
