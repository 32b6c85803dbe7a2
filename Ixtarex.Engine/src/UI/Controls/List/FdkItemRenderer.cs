using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// An item of a list view: a list item that shows an entry of the list's DataProvider.
    /// </summary>
    public class FdkItemRenderer : ListItem
    {
        /// <summary>
        /// The entry of the list's DataProvider that this item shows.
        /// </summary>
        public object Data { get; set; }
    }
}
