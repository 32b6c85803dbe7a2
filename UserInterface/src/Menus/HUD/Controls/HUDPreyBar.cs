/*
 * A chase bar that also tracks a player percent and holds two pivot holders, one for the boss and
 * one for the player. It overrides the base Percent setter and AddBarricade, registering each
 * under a HUDPreyBar FastAccess name instead of the HUDChaseBar one.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDPreyBar : HUDChaseBar
    {
        private float _playerPercent = 0f;

        protected Ixtarex.Engine.UI.Flash.Display.Sprite mc_bossPivotHolder = null;
        protected Ixtarex.Engine.UI.Flash.Display.Sprite mc_playerPivotHolder = null;

        [FastAccess(Name = "HUDPreyBar.PlayerPercent")]
        public float PlayerPercent { set { } }

        [FastAccess(Name = "HUDPreyBar.SetPercent")]
        public override float Percent { set { } }
		
		public HUDPreyBar()
		{
        }

        [FastAccess(Name = "HUDPreyBar.AddBarricade")]
        public override void AddBarricade(float ratio)
        {
        }
    }
}
