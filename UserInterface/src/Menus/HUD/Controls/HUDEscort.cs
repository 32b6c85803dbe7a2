/*
 * An objectives container that holds a hero ID and takes a health and a shield percent as separate
 * values through UpdateHealth. Each member is reachable by a FastAccess name prefixed with
 * HUDEscort.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDEscort : HUDObjectives
    {
        private string _heroID = null;

        [FastAccess(Name = "HUDEscort.HeroID")]
        public string HeroID { set { } }
        
		public HUDEscort()
		{
        }

        [FastAccess(Name = "HUDEscort.UpdateHealth")]
        public void UpdateHealth(float healthPercent, float shieldPercent)
        {
        }
    }
}
