/*
 * A container that shows a player score and an opponent score, each in its own text field, and
 * stores a hero ID for each side. Its FastAccess names use the prefix HUDKillRace rather than the
 * full class name.
 */
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDKillRaceScore : ContainerBase
    {
        private string _playerHeroID = null;
        private string _opponentHeroID = null;
        private int _playerScore = 0;
        private int _opponentScore = 0;

        private TextBase tf_playerScore = null;
        private TextBase tf_opponentScore = null;

        [FastAccess(Name = "HUDKillRace.PlayerScore")]
        public int PlayerScore { set { } }

        [FastAccess(Name = "HUDKillRace.OpponentScore")]
        public int OpponentScore { set { } }

        [FastAccess(Name = "HUDKillRace.PlayerHeroID")]
        public string PlayerHeroID { set { } }

        [FastAccess(Name = "HUDKillRace.OpponentHeroID")]
        public string OpponentHeroID { set { } }
        
		public HUDKillRaceScore()
		{
		}
    }
}
