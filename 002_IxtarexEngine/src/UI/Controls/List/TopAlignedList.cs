using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// List layout strategy that aligns items to the top. Placement and Move are virtual so a
    /// subclass can replace the layout.
    /// </summary>
    public class TopAlignedList : IListStrategy
    {

        protected ListSettings Setting;

        private int itemCount;

        protected DisplayObjectContainer holder;

        /// <summary>
        /// Subclasses can read the count, but only this class can set it.
        /// </summary>
        protected int ItemCount { get { return itemCount; } private set { itemCount = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TopAlignedList()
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
        public virtual void PlaceItemFront(DisplayObject item, int index)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void PlaceItemBack(DisplayObject item, int index)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            // An out parameter has to be assigned on every path; here the incoming index is handed
            // back unchanged.
            newFirstMainItemIndex = firstMainItemIndex;
        }
    }
}
