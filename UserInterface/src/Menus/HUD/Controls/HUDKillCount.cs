/*
 * An objectives container that shows a kill count against a required amount in a label and a value
 * text field. It overrides the base Objectives setter under its own FastAccess name.
 */
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDKillCount : HUDObjectives
    {
        private int _killCount = 0;
        private int _requiredAmount = 0;

        private TextBase tf_label = null;
        private TextBase tf_value = null;

        [FastAccess(Name = "HUDKillCount.SetObjectives")]
        public override string Objectives { set { } }

        [FastAccess(Name = "HUDKillCount.KillCount")]
        public int KillCount
        {
            set
            {
                _killCount = value;
                // Both setters refresh after storing, so if KillCount is set to 3 before
                // RequiredAmount, the first refresh still sees a required amount of 0.
                RefreshDisplay();
            }
        }

        [FastAccess(Name = "HUDKillCount.RequiredAmount")]
        public int RequiredAmount
        {
            set
            {
                _requiredAmount = value;
                RefreshDisplay();
            }
        }

        public HUDKillCount()
        {
        }

        private void RefreshDisplay()
        {
        }
    }
}
