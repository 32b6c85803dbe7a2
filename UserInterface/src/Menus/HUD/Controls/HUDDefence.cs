/*
 * An objectives container that shows a current and a total target count in one text field and
 * redraws it whenever either count is set.
 */
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDDefence : HUDObjectives
    {
        private int _currentTargets = 0;
        private int _totalTargets = 0;

        private TextBase tf_value = null;

        [FastAccess(Name = "HUDDefence.CurrentTargets")]
        public int CurrentTargets
        {
            set
            {
                _currentTargets = value;
                // Setting both counts refreshes twice, and the first refresh still sees the other
                // count's old value, which is 0 at first.
                RefreshDisplay();
            }
        }

        [FastAccess(Name = "HUDDefence.TotalTargets")]
        public int TotalTargets
        {
            set
            {
                _totalTargets = value;
                RefreshDisplay();
            }
        }

        public HUDDefence()
        {
        }

        private void RefreshDisplay()
        {
        }
    }
}
