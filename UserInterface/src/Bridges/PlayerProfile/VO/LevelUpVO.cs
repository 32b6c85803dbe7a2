/*
 * Level-up data for the UI. The levels and description are plain fields, while only Rewards goes
 * through SetVariable.
 */
using System.Collections.Generic;
using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile.VO
{
    public class LevelUpVO : VariableObject
    {
        public int PrevLevel;
        public int CurrentLevel;
        public string Description;

        private List<RewardVO> rewards = new List<RewardVO>();
        public List<RewardVO> Rewards { set => SetVariable(nameof(Rewards), value, ref rewards); }
    }
}
