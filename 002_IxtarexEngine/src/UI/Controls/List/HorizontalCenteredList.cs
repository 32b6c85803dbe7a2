using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// List layout strategy that centres its items horizontally. centerX and centerY keep the
    /// centre coordinates between calls.
    /// </summary>
    public class HorizontalCenteredList : IListStrategy
    {

        protected ListSettings Setting;

        private int itemCount;

        private DisplayObjectContainer holder;

        float centerX;

        float centerY;

        /// <summary>
        /// Subclasses can read the count, but only this class can set it.
        /// </summary>
        protected int ItemCount { get { return itemCount; } private set { itemCount = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HorizontalCenteredList()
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
