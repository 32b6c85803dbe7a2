/*
 * Declares a list control with begin, move and end drag events whose data carry an item index plus
 * a Vector2 position, alongside a write-only Tolerance and AlwaysStretchToFit. Code that only
 * holds the IFastAccess interface can also subscribe to the three events and set Tolerance by
 * passing an integer token to SetFastValue.
 */
using Ixtarex.Engine;

namespace UserInterface.Controls.CommonMisc
{
    using UserInterface.Utilities;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;

    /// <summary>
    /// Adds a settable StagePos to the item index passed to the base event data; the constructor
    /// leaves StagePos at its default, so whoever raises the event must set it after construction.
    /// </summary>
    public class DragDropListViewItemEventArgs : ListViewItemEventArgs
    {
        public Vector2 StagePos { get; set; }

        public DragDropListViewItemEventArgs(int itemIndex) : base(itemIndex)
        {
        }
    }

    public partial class DragDropList : UserInterface.Components.ListBase, IFastAccess
    {
        public delegate void ItemDragDelegate(object sender, DragDropListViewItemEventArgs e);

        public event ItemDragDelegate ItemDragBegin;

        public event ItemDragDelegate ItemDragMove;

        public event ItemDragDelegate ItemDragEnd;

        public uint Tolerance { set; private get; }

        /// <summary>
        /// Whether the items are stretched to fill the list.
        /// </summary>
        public bool AlwaysStretchToFit { set; private get; }

        public DragDropList()
        {

        }

        public DragDropList(System.Type itemType)
        {
           
        }

        private void RemovedFromStageHandler(System.Object sender, System.EventArgs e)
        {
            
        }

        private void OnItemTouchBegin(object sender, TouchEventArgs touchEvent)
        {
            
        }

        private void OnTouchMove(object sender, TouchEventArgs touchEvent)
        {
           
        }

        private void OnDragging(object sender, TouchEventArgs touchEvent)
        {
            
        }

        private void OnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Tokens 0 to 2 subscribe with +=, so repeated calls add more handlers rather than
            // replacing them. Token 3 unboxes a uint, which throws InvalidCastException if value
            // is a boxed int. Any other token falls through with no change.
            switch (token)
            {
                case 0: ItemDragBegin += (global::UserInterface.Controls.CommonMisc.DragDropList.ItemDragDelegate)value; break;
                case 1: ItemDragMove += (global::UserInterface.Controls.CommonMisc.DragDropList.ItemDragDelegate)value; break;
                case 2: ItemDragEnd += (global::UserInterface.Controls.CommonMisc.DragDropList.ItemDragDelegate)value; break;
                case 3: Tolerance = (global::System.UInt32)value; break;
            }
        }
    }
}
