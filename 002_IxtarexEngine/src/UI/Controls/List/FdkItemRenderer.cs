using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// An item of a list view: its index in the list and whether it is selected (an item's clip
    /// shows the state by overriding Selected).
    /// </summary>
    public class FdkItemRenderer : MovieClip
    {
        public int Index;

        public virtual bool Selected { get; set; }

        /// <summary>
        /// The entry of the list's DataProvider that this item shows.
        /// </summary>
        public object Data { get; set; }
    }
}
