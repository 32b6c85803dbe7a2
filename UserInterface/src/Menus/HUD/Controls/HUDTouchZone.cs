/*
 * An interactive object that holds another InteractiveObject as its target, a flag for ignoring
 * blockers, and an UpdateWorldHitRect method. All three are exposed under FastAccess names
 * prefixed with HUDTouchZone.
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
    public class HUDTouchZone : InteractiveObject
    {
        private bool _ignoreBlocker = false;
        private InteractiveObject _target = null;

        [FastAccess(Name = "HUDTouchZone.IgnoreBlocker")]
        public bool IgnoreBlocker { set { } }

        [FastAccess(Name = "HUDTouchZone.SetTarget")]
        public InteractiveObject Target { set { } }

        [FastAccess(Name = "HUDTouchZone.UpdateWorldHitRect")]
        public void UpdateWorldHitRect()
        {
        }
            
		public HUDTouchZone()
            : base()
		{
		}
    }
}
