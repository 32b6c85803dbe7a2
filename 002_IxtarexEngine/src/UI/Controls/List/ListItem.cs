using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// An item of a scrollable list: its index in the list, how far it is from where the list
    /// stands, and whether it is selected (an item's clip shows the state by overriding Selected).
    /// </summary>
    public class ListItem : MovieClip
    {
        public int Index;

        public virtual bool Selected { get; set; }

        /// <summary>
        /// The item's place in the list's selection, the oldest 0; -1 when it is not selected.
        /// </summary>
        public int SelectionOrder { get; private set; } = -1;

        /// <summary>
        /// How far the item is from where the list stands, as the list last moved it.
        /// </summary>
        public float Distance { get; set; }

        /// <summary>
        /// The data the item was made to show, and its skin's (null once the list let it go).
        /// </summary>
        public object ItemData;

        public ListItemSkin Skin { get; } = new ListItemSkin();

        /// <summary>
        /// Shows the item selected or not; its place in the selection is kept when it changed.
        /// </summary>
        public void SetSelection(bool selected, int order, bool orderChanged)
        {
            Selected = selected;
            if (orderChanged || !selected)
                SelectionOrder = selected ? order : -1;
        }
    }

    /// <summary>
    /// What shows a list item by its state: the data it shows.
    /// </summary>
    public class ListItemSkin
    {
        public object ItemData;
    }
}
