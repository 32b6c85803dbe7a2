using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Menus.TeamSelection.Controls
{
    /// <summary>
    /// The list the team leader is picked from: one item a champion, one of them selected (the
    /// one a touch ended on).
    /// </summary>
    public class ListViewV2ChampionTeamLeader : ListBase
    {
        public ListViewV2ChampionTeamLeader()
        {
            ItemType = typeof(Ixtarex.Engine.UI.Controls.List.FdkItemRenderer);
            MaxSelectableItems = 1;
            DeselectOldest = true;
        }

        /// <summary>
        /// The champions the list shows (once rendered), one item each.
        /// </summary>
        public List<ChampionVO> Champions
        {
            set { DataProvider = value; }
        }

        /// <summary>
        /// The item the list shows first once rendered.
        /// </summary>
        public int StartPosition { get; set; }

        /// <summary>
        /// Shows the champions, scrolled to the start position's item, with none selected.
        /// </summary>
        public void Render()
        {
            selectedIndexes.Clear();
            RefreshList();
            if (StartPosition > 0)
            {
                ScrollToItemAt(StartPosition);
            }
        }

        /// <summary>
        /// The item selected; null when none is.
        /// </summary>
        public DisplayObject SelectedItem
        {
            get { return selectedIndexes.Count > 0 ? GetItemAt(selectedIndexes[0]) : null; }
        }
    }
}
