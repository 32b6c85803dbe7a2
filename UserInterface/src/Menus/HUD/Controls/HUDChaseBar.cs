/*
 * An objectives container that adds a chase bar made of a bar sprite and a barricade holder. The
 * bar width starts at 320, and the full width, percent, glow width and barricade count start at 0.
 * Percent and AddBarricade are virtual, and HUDPreyBar overrides both under its own FastAccess
 * names.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDChaseBar : HUDObjectives
	{
        protected float _barWidth = 320;
        protected float _barFullWidth = 0;
        protected float _percent = 0;
        protected float _glowWidth = 0;
        protected int _barricades = 0;

        protected Ixtarex.Engine.UI.Flash.Display.Sprite mc_bar = null;
        protected Ixtarex.Engine.UI.Flash.Display.Sprite mc_barricadeHolder = null;

        public virtual float Percent { [FastAccess(Name = "HUDChaseBar.Percent")] set { } }
        public int Barricades { [FastAccess(Name = "HUDChaseBar.Barricades")] set { } }
		
		public HUDChaseBar()
		{
        }

        [FastAccess(Name = "HUDChaseBar.AddBarricade")]
        public virtual void AddBarricade(float ratio)
        {
        }
    }
}
