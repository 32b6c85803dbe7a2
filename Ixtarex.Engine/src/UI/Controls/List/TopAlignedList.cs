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
    public class TopAlignedList : ListStrategyBase, IListStrategy
    {

        protected ListSettings Setting;

        protected override ListSettings ListSetting => Setting;

        private int itemCount;

        protected DisplayObjectContainer holder;

        protected override DisplayObjectContainer ItemsHolder => holder;

        /// <summary>
        /// Subclasses can read the count, but only this class can set it.
        /// </summary>
        protected int ItemCount { get { return itemCount; } private set { itemCount = value; } }

        int IListStrategy.ItemCount => ItemCount;

        protected override int ListItemCount => ItemCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TopAlignedList()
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
        public virtual void PlaceItemFront(DisplayObject item, int index)
        {
            item.X = Setting.ListBounds.X;
            ListLayout.PlaceFront(holder, Setting, item, false, Anchored(Setting.ListBounds.Y));
        }

        /// <summary>
        /// Items go one below the other from the top of the list bounds, on their left side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void PlaceItemBack(DisplayObject item, int index)
        {
            item.X = Setting.ListBounds.X;
            ListLayout.PlaceBack(holder, Setting, item, false, Anchored(Setting.ListBounds.Y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            // An out parameter has to be assigned on every path; here the incoming index is handed
            // back unchanged.
            newFirstMainItemIndex = firstMainItemIndex;
            // When items are shown, the list runs down from the top of its bounds and stops at
            // their bottom.
            if (holder.NumChildren > 0)
                newFirstMainItemIndex = ListLayout.Move(holder, Setting, ItemCount, deltaPos, firstVisibleItemIndex, applyElasticDistance, false, Setting.ListBounds.Y, Setting.ListBounds.Y + Setting.ListBounds.Height, Setting.ListBounds.Y, this);
            mainItemIndex = newFirstMainItemIndex;
        }

        /// <summary>
        /// Moves the items by deltaPos.Y within the list's bounds (the elastic distance past them
        /// while it applies).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void VisualMove(Vector2 deltaPos, bool applyElasticDistance)
        {
            ListLayout.MoveItems(holder, Setting, ItemCount, deltaPos, ItemIndexByChildIndex(0), applyElasticDistance, false, Setting.ListBounds.Y, Setting.ListBounds.Y + Setting.ListBounds.Height, this);
        }

        /// <summary>
        /// The main item as the items stand after a move: the first one whose middle is past the
        /// list's top (the incoming index while no item is shown).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void LayoutAfterMove(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, out int newFirstMainItemIndex)
        {
            newFirstMainItemIndex = holder.NumChildren > 0 ? ListLayout.FirstMain(holder, false, firstVisibleItemIndex, Setting.ListBounds.Y) : firstMainItemIndex;
            mainItemIndex = newFirstMainItemIndex;
        }

        /// <summary>
        /// The item shown at that index shows the entry the list's data holds for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoadItemContent(int index)
        {
            ListItem item = GetItemByIndex(index);
            if (item == null)
                return;
            item.Skin.ItemData = new CreateItemCallbackArgs(GetDataProvider(index), item.ItemData?.Type ?? item.GetType());
            item.Skin.ComposeByState();
        }

        /// <summary>
        /// The items after the one at that index follow it again at its height as it stands now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CalculateItemHeight(int index)
        {
            for (int i = System.Math.Max(1, ChildIndexByItemIndex(index) + 1); i < holder.NumChildren; i++)
                ListLayout.PlaceBack(holder, Setting, holder.GetChildAt(i), false, Setting.ListBounds.Y);
        }

        protected override ListStrategies Kind => ListStrategies.Vertical;

        protected override float ListStart(DisplayObject first) => Setting.ListBounds.Y;

        public bool IsHorizontal() => false;
    }
}
