/*
 * Holds one arena league row for display: icon path, a localisation key for its name, entry
 * thresholds and a reward list. One constructor fills it from a regular league and another from a
 * guild-war league. Each copies rewards into RewardVO objects by type and amount, and a null
 * source leaves every field at its default.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.AsyncPVP.VO
{
    public class ArenaLeagueVO : VariableObject
    {
        private int rankFrom;
        private string leagueIcon;
        private string leagueNameStrId;
        private float minimumPoints;
        private int minimumRank;
        private float minimumPercent;
        private List<RewardVO> rewards;

        /// <summary>
        /// Name and avatar of the player the league banner shows.
        /// </summary>
        public string playerName;
        public string avatar;

        public int RankFrom
        {
            set { rankFrom = value; }
        }

        public string LeagueIcon
        {
            set { leagueIcon = value; }
        }

        public string LeagueNameStrId
        {
            set { leagueNameStrId = value; }
        }

        public float MinimumPoints
        {
            set { minimumPoints = value; }
        }

        public int MinimumRank
        {
            set { minimumRank = value; }
        }

        public float MinimumPercent
        {
            set { minimumPercent = value; }
        }

        public List<RewardVO> Rewards
        {
            set { rewards = value; }
        }

        public ArenaLeagueVO()
        {
        }

        public ArenaLeagueVO(ArenaTableComponent.LeagueInfo data)
        {
            if (data == null)
            {
                return;
            }
            LeagueIcon = data.LeagueImagePath;
            // The key is built from the league id: id 3 gives arena_league_3.
            LeagueNameStrId = string.Format("arena_league_{0}", data.id);
            MinimumPoints = data.MinimumPoints;
            MinimumRank = data.MinimumRank;
            // A fresh list is made per row, and data.Rewards must not be null or the loop throws.
            Rewards = new List<RewardVO>();
            foreach (LevelRewardData rewardData in data.Rewards)
            {
                rewards.Add(new RewardVO(rewardData.type, rewardData.Amount));
            }
        }

        public ArenaLeagueVO(ArenaTableComponent.GuildwarLeagueInfo data)
        {
            if (data == null)
            {
                return;
            }
            LeagueIcon = data.LeagueImagePath;
            // Every guild-war league uses the name key arena_league_1. These rows set RankFrom and
            // MinimumPercent instead of points and rank, and take their rewards from DailyRewards.
            LeagueNameStrId = string.Format("arena_league_{0}", "1");
            RankFrom = data.RankFrom;
            MinimumPercent = data.MinimumPercent;
            Rewards = new List<RewardVO>();
            foreach (LevelRewardData rewardData in data.DailyRewards)
            {
                rewards.Add(new RewardVO(rewardData.type, rewardData.Amount));
            }
        }
    }
}
