using Ixtarex.Engine.UI.Controls.List;

namespace UserInterface.Menus.TeamSelection.Controls
{
    /// <summary>
    /// An item of a champion list: it shows its entry (a ChampionVO) of the list's data, at its
    /// index in the list.
    /// </summary>
    public class ListItemChampionSimple : FdkItemRenderer
    {
        /// <summary>
        /// The item's place in the list, as the list set it (its taps and holds report it).
        /// </summary>
        public int Index;
    }
}
