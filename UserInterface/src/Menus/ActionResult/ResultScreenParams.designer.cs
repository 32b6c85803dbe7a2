using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.ActionResult
{
    /// <summary>
    /// Designer code for ResultScreenParams: the fight's outcome handed to the result screens
    /// (Victory, Defeat, StatReport) as their push data.
    /// </summary>
    partial class ResultScreenParams
    {
        private Ixtarex.Engine.Time endTime;

        /// <summary>
        /// True when the player's side won the fight.
        /// </summary>
        public bool IsWinner { get; set; }

        public bool IsMultiPlayer { get; set; }

        /// <summary>
        /// Stars earned by the mission (0 to 5).
        /// </summary>
        public int Stars { get; set; }

        /// <summary>
        /// The heroes that fought on the player's side.
        /// </summary>
        public List<ChampionVO> TeamList { get; set; }

        /// <summary>
        /// The player's own loadout slots (empty slots included).
        /// </summary>
        public List<ChampionVO> MyTeamList { get; set; }

        /// <summary>
        /// Each hero's damage and healing in the fight.
        /// </summary>
        public Dictionary<ChampionVO, BattleReportComponent.ChampionReport> BattleReport { get; set; }

        /// <summary>
        /// The mission's result as the game server ended it: its rewards, given to the player.
        /// </summary>
        public MissionResult MissionResult { get; set; }
    }
}
