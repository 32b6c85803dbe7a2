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

        private int firstVisibleIndex;

        private int mainItemIndex;

        /// <summary>
        /// A drag of the finger runs: the items may go past the bounds by the elastic distance.
        /// </summary>
        private bool dragging;

        private readonly List<int> selectedIndexes = new List<int>();

        private int maxSelectableItems = 1;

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
            centerX = Setting.ListBounds.X + Setting.ListBounds.Width * 0.5f;
            centerY = Setting.ListBounds.Y + Setting.ListBounds.Height * 0.5f;
            item.Y = centerY - item.Height * 0.5f;
            ListLayout.PlaceFront(holder, Setting, item, true, centerX - item.Width * 0.5f);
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
            ListLayout.PlaceBack(holder, Setting, item, true, centerX - item.Width * 0.5f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            // The first and the last items stop at the centre; the main item is the one on it.
            newFirstMainItemIndex = holder.NumChildren == 0 ? firstMainItemIndex : ListLayout.Move(holder, Setting, ItemCount, deltaPos, firstVisibleItemIndex, applyElasticDistance, true,
                centerX - holder.GetChildAt(0).Width * 0.5f, centerX + holder.GetChildAt(holder.NumChildren - 1).Width * 0.5f, centerX);
            mainItemIndex = newFirstMainItemIndex;
        }

        int IListStrategy.ItemCount => ItemCount;

        public int FirstVisibleIndex { get => firstVisibleIndex; set => firstVisibleIndex = value; }

        public int FirstMainItemIndex => mainItemIndex;

        public int LastItemIndex => ItemCount - 1;

        public int CurrentItems => holder.NumChildren;

        public bool IsHorizontal() => true;

        public bool IsValueAtBeginning() => ListLayout.IsAtBeginning(holder, Setting, firstVisibleIndex);

        public bool IsValueAtEnd() => ListLayout.IsAtEnd(holder, Setting, firstVisibleIndex, ItemCount);

        public void UpdateBounds(bool forceUpdate = false)
        {
            ListLayout.Relay(holder, this);
            if (forceUpdate)
                ResistBounds();
        }

        public bool OutOfBounds(int index) => ListLayout.OutOfBounds(Setting, ItemCount, index);

        public int NextIndex(int index, int increment) => ListLayout.NextIndex(Setting, ItemCount, index, increment);

        public bool IsItemSelectable(int index) => !OutOfBounds(index);

        public int ItemIndexByChildIndex(int childIndex) => firstVisibleIndex + childIndex;

        public int ChildIndexByItemIndex(int itemIndex) => itemIndex - firstVisibleIndex;

        public void StartDrag(TouchEventArgs e) => dragging = true;

        public void StopDrag() => dragging = false;

        public void ClearInteractions() => dragging = false;

        public void ResistBounds() => Move(Vector2.Zero, firstVisibleIndex, mainItemIndex, dragging, out mainItemIndex);

        public float GetDistanceOfItemToValue(DisplayObject item) => ListLayout.DistanceToView(Setting, item);

        public int FirstValidIndex(int index, int direction) => ListLayout.ValidIndex(this, index, direction);

        public int LastValidIndex(int index, int direction) => ListLayout.ValidIndex(this, index, direction);

        public List<int> SelectedIndexes => selectedIndexes;

        public int MaxSelectableItems => maxSelectableItems;

        public void SetMaxSelectableItems(int count) => maxSelectableItems = count;

        public bool DeselectWhenSelected { get; set; }

        public bool DeselectOldest { get; set; }

        public void AddSelectedIndex(int index) => selectedIndexes.Add(index);

        public void DeselectItemAt(int index) => selectedIndexes.RemoveAt(index);

        public void DeselectOldestSelection() => selectedIndexes.RemoveAt(0);

        public int SelectedIndexByItemIndex { get; set; }

        public DisplayObject SelectedItemByIndex { get; set; }
    }
}
