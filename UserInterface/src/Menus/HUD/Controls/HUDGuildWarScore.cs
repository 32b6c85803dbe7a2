/*
 * A control, not an objectives container like most HUD bars here, that shows total, player and
 * opponent life counts and a remaining time. The time goes to a TimerText field, while the counts
 * are plain integers. Each setter has a FastAccess name prefixed with HUDGuildWarScore.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDGuildWarScore : ControlBase
    {
        private float ItemDistance = default(float);
        private TimerText mc_timer = null;

        [FastAccess(Name = "HUDGuildWarScore.TotalLives")]
        public int TotalLives { set { } }

        [FastAccess(Name = "HUDGuildWarScore.PlayerLives")]
        public int PlayerLives { set { } }

        [FastAccess(Name = "HUDGuildWarScore.OpponentLives")]
        public int OpponentLives { set { } }

        [FastAccess(Name = "HUDGuildWarScore.RemainingTime")]
        public Ixtarex.Engine.Time RemainingTime { set { } }
        
		public HUDGuildWarScore()
		{
        }
    }
}
