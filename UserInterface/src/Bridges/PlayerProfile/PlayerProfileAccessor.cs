using UserInterface.Bridges.Mission;
using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile
{
    /// <summary>
    /// Values of the player's profile the screens read without a bridge of their own.
    /// </summary>
    public static class PlayerProfileAccessor
    {
        /// <summary>
        /// The energy a replay of the mission played last costs with the group: what its last start spent.
        /// </summary>
        public static int GroupReplayEnergyCost
        {
            get
            {
                Game.MissionState state = RootManager.Instance?.Profile?.PreMissionState;
                return state == null ? 0 : MissionBridge.LastEnergySpent(state.Scenario, state.Mission);
            }
        }
    }
}
