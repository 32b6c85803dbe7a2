using System;
using System.Linq;

namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// An instance of this class is created and dispatches every time a DisplayObject is added and removed from the local display tree
    /// </summary>
    public class HierarchyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates an instance of this class, to be sent to listeners of the HierarchyChanged event after a DisplayObject is added or removed from the local display tree
        /// </summary>
        /// <param name="displayObject">The DisplayObject being added to, or removed from the local display tree</param>
        /// <param name="added">True to indicate that displayObject has been added to the local tree, false to indicate that it has been removed</param>
        public HierarchyChangedEventArgs(DisplayObject displayObject, bool added)
        {
            // There is no null check, so a null displayObject is stored as given. The private
            // setters keep both values fixed for handlers once constructed.
            DisplayObject = displayObject;
            // One event type carries both additions and removals, so handlers must branch on this
            // value. False means the object was removed.
            Added = added;
        }

        /// <summary>
        /// The DisplayObject being added to, or removed from the local display tree
        /// </summary>
        public DisplayObject DisplayObject { get; private set; }

        /// <summary>
        /// True if displayObject has been added to the local tree, false if it has been removed
        /// </summary>
        public bool Added { get; private set; }
    }
}
