/*
 * A list strategy that lays items out left to right from the left edge of the list bounds, each
 * set at their top, and lets the list be dragged between the bounds' left and right edges.
 * SetItemsHolder and SetListSetting have to be called before any item is placed or moved.
 * SetItemCount supplies the count ListLayout works with.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Controls.List
{
    public class LeftAlignedList : ListStrategyBase, IListStrategy
    {

        protected ListSettings Setting;

        protected override ListSettings ListSetting => Setting;

        private int itemCount;

        /// <summary>
        /// The holder is protected here, so subclasses can reach it directly.
        /// </summary>
        protected DisplayObjectContainer holder;

        protected override DisplayObjectContainer ItemsHolder => holder;

        protected int ItemCount { get { return itemCount; } private set { itemCount = value; } }

        int IListStrategy.ItemCount => ItemCount;

        protected override int ListItemCount => ItemCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LeftAlignedList()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetItemsHolder(DisplayObjectContainer holder)
        {
            this.holder = holder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetListSetting(ListSettings setting)
        {
            Setting = setting;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetItemCount(int count)
        {
            ItemCount = count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceItemFront(DisplayObject item, int index)
        {
            // PlaceItemFront and PlaceItemBack pass the same anchor, the bounds' left edge, and
            // differ only in which ListLayout call they make.
            item.Y = Setting.ListBounds.Y;
            ListLayout.PlaceFront(holder, Setting, item, true, Anchored(Setting.ListBounds.X));
        }

        /// <summary>
        /// Items go one after the other from the left of the list bounds, at their top.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceItemBack(DisplayObject item, int index)
        {
            item.Y = Setting.ListBounds.Y;
            ListLayout.PlaceBack(holder, Setting, item, true, Anchored(Setting.ListBounds.X));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            // With no children, the incoming index is returned unchanged and still copied to
            // mainItemIndex.
            newFirstMainItemIndex = firstMainItemIndex;
            // When items are shown, the list runs right from the left of its bounds and stops at
            // their right.
            if (holder.NumChildren > 0)
                newFirstMainItemIndex = ListLayout.Move(holder, Setting, ItemCount, deltaPos, firstVisibleItemIndex, applyElasticDistance, true, Setting.ListBounds.X, Setting.ListBounds.X + Setting.ListBounds.Width, Setting.ListBounds.X, this);
            mainItemIndex = newFirstMainItemIndex;
        }

        protected override ListStrategies Kind => ListStrategies.Horizontal;

        /// <summary>
        /// Matches the anchor used by the Place methods, so the list starts at the bounds' left
        /// edge whatever the first item's size.
        /// </summary>
        protected override float ListStart(DisplayObject first) => Setting.ListBounds.X;

        public bool IsHorizontal() => true;
    }
}
