using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;

namespace UserInterface.Utilities
{
    /// <summary>
    /// A MOBA team as a flag: none, red or blue.
    /// </summary>
    public enum MobaTeam
    {
        None = 0,
        Red = 1,
        Blue = 2,
    }

    /// <summary>
    /// The game's state as the screens read it: the local player's MOBA team and its opponents'.
    /// </summary>
    public class GameUtils
    {
        private static readonly GameUtils instance = new GameUtils();

        public static GameUtils GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// The local player's team, by its prefix in the multiplayer bridge's room (none before it has one).
        /// </summary>
        public MobaTeam GetPlayerTeam()
        {
            string prefix = MultiplayerBridge.Instance?.CurrentPlayer?.Prefix;
            return prefix == Faction.TEAM_RED_PREFIX ? MobaTeam.Red : prefix == Faction.TEAM_BLUE_PREFIX ? MobaTeam.Blue : MobaTeam.None;
        }

        /// <summary>
        /// The team the local player faces (none while the player's is unknown).
        /// </summary>
        public MobaTeam GetOpponentTeam()
        {
            MobaTeam team = GetPlayerTeam();
            return team == MobaTeam.Red ? MobaTeam.Blue : team == MobaTeam.Blue ? MobaTeam.Red : MobaTeam.None;
        }
    }
}
