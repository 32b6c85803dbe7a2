/*
 * A list strategy that lays items out left to right. For each placed item it passes ListLayout the
 * anchor that would centre the item on the middle of the list bounds, and it limits dragging to
 * where the first or last item reaches that middle. SetItemsHolder and SetListSetting must be
 * called before placing or moving, since those steps read holder and Setting without a null check.
 * SetItemCount supplies the count passed to ListLayout.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    public class HorizontalCenteredList : ListStrategyBase, IListStrategy
    {

        protected ListSettings Setting;

        protected override ListSettings ListSetting => Setting;

        private int itemCount;

        private DisplayObjectContainer holder;

        protected override DisplayObjectContainer ItemsHolder => holder;

        /// <summary>
        /// The Place methods cache centerX and centerY, and Move reads centerX, so before any item
        /// has been placed Move uses the default 0.
        /// </summary>
        float centerX;

        float centerY;

        protected int ItemCount { get { return itemCount; } private set { itemCount = value; } }

        int IListStrategy.ItemCount => ItemCount;

        protected override int ListItemCount => ItemCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HorizontalCenteredList()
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
            // For example, bounds X = 100 and Width = 400 with an item 80 wide give centerX = 300
            // and an anchor of 300 - 40 = 260. Bounds Y = 50 and Height = 100 with an item 40 high
            // give Y = 100 - 20 = 80.
            centerX = Setting.ListBounds.X + Setting.ListBounds.Width * 0.5f;
            centerY = Setting.ListBounds.Y + Setting.ListBounds.Height * 0.5f;
            item.Y = centerY - item.Height * 0.5f;
            // true is the flag the horizontal strategies pass, where TopAlignedList passes false.
            ListLayout.PlaceFront(holder, Setting, item, true, Anchored(centerX - item.Width * 0.5f));
        }

        /// <summary>
        /// Items go one after the other across the list bounds, the first of them centred on them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceItemBack(DisplayObject item, int index)
        {
            centerX = Setting.ListBounds.X + Setting.ListBounds.Width * 0.5f;
            centerY = Setting.ListBounds.Y + Setting.ListBounds.Height * 0.5f;
            item.Y = centerY - item.Height * 0.5f;
            ListLayout.PlaceBack(holder, Setting, item, true, Anchored(centerX - item.Width * 0.5f));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            // Without children, the incoming index is handed back unchanged.
            newFirstMainItemIndex = firstMainItemIndex;
            // When items are shown, the first and the last items stop at the centre; the main item
            // is the one on it.
            if (holder.NumChildren > 0)
                newFirstMainItemIndex = ListLayout.Move(holder, Setting, ItemCount, deltaPos, firstVisibleItemIndex, applyElasticDistance, true,
                    centerX - holder.GetChildAt(0).Width * 0.5f, centerX + holder.GetChildAt(holder.NumChildren - 1).Width * 0.5f, centerX, this);
            mainItemIndex = newFirstMainItemIndex;
        }

        protected override ListStrategies Kind => ListStrategies.HorizontalCentered;

        /// <summary>
        /// Recomputes the same start as the anchor PlaceItemFront uses, but from the bounds rather
        /// than the cached centerX.
        /// </summary>
        protected override float ListStart(DisplayObject first) => Setting.ListBounds.X + Setting.ListBounds.Width * 0.5f - first.Width * 0.5f;

        public bool IsHorizontal() => true;
    }
}
