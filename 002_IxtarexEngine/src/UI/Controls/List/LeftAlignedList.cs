using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// List layout strategy that aligns items to the left. The holder is protected so subclasses
    /// can reach the item container.
    /// </summary>
    public class LeftAlignedList : IListStrategy
    {

        protected ListSettings Setting;

        private int itemCount;

        protected DisplayObjectContainer holder;

        /// <summary>
        /// Subclasses can read the count, but only this class can set it.
        /// </summary>
        protected int ItemCount { get { return itemCount; } private set { itemCount = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LeftAlignedList()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetItemsHolder(DisplayObjectContainer holder)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetListSetting(ListSettings setting)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetItemCount(int count)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceItemFront(DisplayObject item, int index)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceItemBack(DisplayObject item, int index)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            // An out parameter has to be assigned on every path; here the incoming index is handed
            // back unchanged.
            newFirstMainItemIndex = firstMainItemIndex;
        }
    }
}
