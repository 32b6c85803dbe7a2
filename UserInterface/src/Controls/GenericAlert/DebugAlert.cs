/*
 * A GenericAlert subtype that passes construction straight to the base and overrides SetupPopUp
 * with no steps of its own.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Controls.GenericAlert
{
    public class DebugAlert : GenericAlert
    {
        public DebugAlert() : base()
        {
        }

        protected override void SetupPopUp()
        {

        }
    }
}
