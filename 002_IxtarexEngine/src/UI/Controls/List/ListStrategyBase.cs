using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// What the list strategies keep alike: the visible and main indexes, the drag, the selection.
    /// Each strategy gives its holder, setting and item count, its axis and its move.
    /// </summary>
    public abstract class ListStrategyBase
    {
        private int firstVisibleIndex;

        protected int mainItemIndex;

        /// <summary>
        /// A drag of the finger runs: the items may go past the bounds by the elastic distance.
        /// </summary>
        private bool dragging;

        private readonly List<int> selectedIndexes = new List<int>();

        private int maxSelectableItems = 1;

        protected abstract DisplayObjectContainer ItemsHolder { get; }

        protected abstract ListSettings ListSetting { get; }

        protected abstract int ListItemCount { get; }

        public int FirstVisibleIndex { get => firstVisibleIndex; set => firstVisibleIndex = value; }

        public int FirstMainItemIndex => mainItemIndex;

        public int FirstItemIndex => 0;

        public int LastItemIndex => ListItemCount - 1;

        public int ItemIndexByValue => mainItemIndex;

        public Rectangle ListBounds { get => ListSetting.ListBounds; set => ListSetting.ListBounds = value; }

        public Rectangle ViewBounds { get => ListSetting.ViewBounds; set => ListSetting.ViewBounds = value; }

        public int IndexIncrement { get => ListSetting.IndexIncrements; set => ListSetting.IndexIncrements = value; }

        public float RowSpacing { get => ListSetting.RowSpacing; set => ListSetting.RowSpacing = value; }

        public float ColumnSpacing { get => ListSetting.ColumnSpacing; set => ListSetting.ColumnSpacing = value; }

        public bool Looped { get => ListSetting.Looped; set => ListSetting.Looped = value; }

        public float ToNearestMultiplier { get => ListSetting.ToNearestMultiplier; set => ListSetting.ToNearestMultiplier = value; }

        public float ValueToValueMultiplier { get => ListSetting.ValueToValueMultiplier; set => ListSetting.ValueToValueMultiplier = value; }

        public float ThrowMultiplier { get => ListSetting.ThrowMultiplier; set => ListSetting.ThrowMultiplier = value; }

        public float ElasticBoundsDistance { get => ListSetting.ElasticBoundsDistance; set => ListSetting.ElasticBoundsDistance = value; }

        public Type ItemType { get => ListSetting.ItemType; set => ListSetting.ItemType = value; }

        public float ItemScale { get => ListSetting.ItemScale; set => ListSetting.ItemScale = value; }

        public int CurrentItems => ItemsHolder.NumChildren;

        public bool IsValueAtBeginning() => ListLayout.IsAtBeginning(ItemsHolder, ListSetting, firstVisibleIndex);

        public bool IsValueAtEnd() => ListLayout.IsAtEnd(ItemsHolder, ListSetting, firstVisibleIndex, ListItemCount);

        public void UpdateBounds(bool forceUpdate = false)
        {
            ListLayout.Relay(ItemsHolder, (IListStrategy)this);
            if (forceUpdate)
                ResistBounds();
        }

        public bool OutOfBounds(int index) => ListLayout.OutOfBounds(ListSetting, ListItemCount, index);

        public int NextIndex(int index, int increment) => ListLayout.NextIndex(ListSetting, ListItemCount, index, increment);

        public bool IsItemSelectable(int index) => !OutOfBounds(index);

        public int ItemIndexByChildIndex(int childIndex) => firstVisibleIndex + childIndex;

        public int ChildIndexByItemIndex(int itemIndex) => itemIndex - firstVisibleIndex;

        public void StartDrag(TouchEventArgs e) => dragging = true;

        public void StopDrag() => dragging = false;

        public void ClearInteractions() => dragging = false;

        public void ResistBounds() => ((IListStrategy)this).Move(Vector2.Zero, firstVisibleIndex, mainItemIndex, dragging, out mainItemIndex);

        public float GetDistanceOfItemToValue(DisplayObject item) => ListLayout.DistanceToView(ListSetting, item);

        public int FirstValidIndex(int index, int direction) => ListLayout.ValidIndex((IListStrategy)this, index, direction);

        public int LastValidIndex(int index, int direction) => ListLayout.ValidIndex((IListStrategy)this, index, direction);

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
