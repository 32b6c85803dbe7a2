/*
 * One step of a check-in table. Setting Rewards parses the reward text through
 * LevelManager.GetRewardDataTable into the LevelRewardData list, which GetCheckInReward filters by
 * type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Game
{
    public class ClanCheckInRewardData
    {
        private Int32 step = 0;
        private String rewards = "";
        private List<LevelRewardData> rewardsData = null;

        public int Step
        {
            set
            {
                step = value;
            }
        }
        public String Rewards
        {
            set
            {
                rewards = value;
                rewardsData = LevelManager.GetRewardDataTable(value);
            }
        }
        public List<LevelRewardData> LevelRewardData
        {
            get
            {
                return rewardsData;
            }
            set
            {
                rewardsData = value;
            }
        }

        /// <summary>
        /// Appends to the parsed list in order; rewardsData starts null, so Rewards or
        /// LevelRewardData must be set before this is called.
        /// </summary>
        public void AddRewardList(List<LevelRewardData> rewardToAdd)
        {
            foreach(LevelRewardData reward in rewardToAdd)
            {
                rewardsData.Add(reward);
            }
        }
    }
}
