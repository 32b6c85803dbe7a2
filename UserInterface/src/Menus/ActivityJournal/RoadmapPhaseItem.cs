/*
 * Roadmap tab button that shows a tab's title as its text and uses the over state to mark
 * selection.
 */
using Game;
using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Util;

namespace UserInterface.Menus.ActivityJournal
{
    partial class RoadmapPhaseItem : ButtonBase, IFastAccess
    {
        private RoadmapTab m_roadmap;

        public RoadmapTab RoadMapData 
        {
            set
            {
                // Setting the data refreshes the text at once, so RefreshData needs no separate
                // display call.
                m_roadmap = value;
                RefreshDisplay();
            }
        }

        public bool IsSelected
        {
            set
            {
                // Selected shows the over state; deselected shows off.
                State = (value) ? BUTTON_STATE.BUTTON_STATE_OVER : BUTTON_STATE.BUTTON_STATE_OFF;
            }
        }

        public RoadmapPhaseItem()
        {
            SetFastName("RoadmapTabWrapper");
        }

        public void RefreshData(RoadmapTab roadmapTab)
        {
            RoadMapData = roadmapTab;
        }

        public void RefreshDisplay()
        {
            if (m_roadmap != null)
            {
                SetText(m_roadmap.TabTitle);
            }
            else
            {
                // A null tab clears the text to empty.
                SetText("");
            }           
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
