using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Utils;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// What the list strategies keep alike: the visible and main indexes, the drag, the selection.
    /// Each strategy gives its holder, setting and item count, its axis and its move.
    /// </summary>
    public abstract class ListStrategyBase
    {
        private int firstVisibleIndex;

        /// <summary>
        /// The index of the first item in the holder, as the list last rebuilt it.
        /// </summary>
        private int shownFrom;

        /// <summary>
        /// The list set the first visible index since it last rebuilt: the rebuilt items are laid
        /// from the list's start.
        /// </summary>
        private bool firstVisibleSet;

        protected int mainItemIndex;

        /// <summary>
        /// A drag of the finger runs: the items may go past the bounds by the elastic distance.
        /// </summary>
        private bool dragging;

        private readonly List<int> selectedIndexes = new List<int>();

        private int maxSelectableItems = 1;

        private readonly Point value = new Point();

        /// <summary>
        /// The value the items stand at.
        /// </summary>
        private float laidValue;

        /// <summary>
        /// Where the first item stops and the last one ends, as the last move had them.
        /// </summary>
        private float minFirst;

        private float maxLast;

        /// <summary>
        /// A throw's frame set where the value comes to rest: the items' move that follows keeps it.
        /// </summary>
        private bool gliding;

        protected abstract DisplayObjectContainer ItemsHolder { get; }

        protected abstract ListSettings ListSetting { get; }

        protected abstract int ListItemCount { get; }

        /// <summary>
        /// As the list set it, else the first index within the view as the items stand (kept for
        /// the rebuild that follows).
        /// </summary>
        public int FirstVisibleIndex
        {
            get
            {
                if (!firstVisibleSet && ItemsHolder != null && ItemsHolder.NumChildren > 0)
                    firstVisibleIndex = VisibleRange.Item1;
                return firstVisibleIndex;
            }
            set
            {
                firstVisibleIndex = value;
                firstVisibleSet = true;
            }
        }

        /// <summary>
        /// Where the first item goes: at start when the list set its first visible index, else
        /// where that item stands from the first one as the strategy last laid them.
        /// </summary>
        protected float Anchored(float start)
        {
            if (firstVisibleSet || laidItem == null || ItemsHolder.NumChildren == 0)
                return start;
            bool horizontal = ((IListStrategy)this).IsHorizontal();
            return laidStart + (firstVisibleIndex - shownFrom) * (Size(ItemsHolder.GetChildAt(0), horizontal) + ListLayout.Spacing(ListSetting, horizontal));
        }

        private static float Size(DisplayObject item, bool horizontal) => horizontal ? item.Width : item.Height;

        /// <summary>
        /// The items in the holder are those from the first visible index now, laid from the first;
        /// they stay within the list's bounds, and the main item is found among them.
        /// </summary>
        public void OnListRebuilded()
        {
            shownFrom = firstVisibleIndex;
            firstVisibleSet = false;
            if (ItemsHolder.NumChildren == 0)
                return;
            Laid(ItemsHolder.GetChildAt(0), ((IListStrategy)this).IsHorizontal());
            ((IListStrategy)this).Move(Vector2.Zero, shownFrom, mainItemIndex, dragging, out mainItemIndex);
        }

        public int VisibleItems
        {
            get
            {
                bool horizontal = ((IListStrategy)this).IsHorizontal();
                int left = System.Math.Max(0, Looped ? ListItemCount : ListItemCount - firstVisibleIndex);
                if (ItemsHolder == null || ItemsHolder.NumChildren == 0)
                    return System.Math.Min(1, left);
                DisplayObject first = ItemsHolder.GetChildAt(0);
                float step = Size(first, horizontal) + ListLayout.Spacing(ListSetting, horizontal);
                float viewStart = horizontal ? ViewBounds.X : ViewBounds.Y;
                float viewEnd = viewStart + (horizontal ? ViewBounds.Width : ViewBounds.Height);
                // From a first item past the view's start, a view's length of them.
                int count = step > 0 ? (int)System.Math.Ceiling((viewEnd - System.Math.Min(Anchored(ListStart(first)), viewStart)) / step) : ItemsHolder.NumChildren;
                return System.Math.Min(System.Math.Max(1, count), left);
            }
        }

        public int GetItemIndexByVisibleIndex(int visibleIndex) => NextIndex(firstVisibleIndex, visibleIndex);

        public int GetDeltaItemsCount() => shownFrom - firstVisibleIndex;

        /// <summary>
        /// The entries the list's items show, by item index (none: the items show their index alone).
        /// </summary>
        public System.Collections.IList DataProvider { get; set; }

        public object GetDataProvider(int index) => DataProvider != null && index >= 0 && index < DataProvider.Count ? DataProvider[index] : null;

        public Vector2 GetGridIndexByIndex(int index) => new Vector2(index % CurrentColumns, index / CurrentColumns);

        public ListItem GetItemByGridIndex(Vector2 gridIndex) => GetItemByIndex((int)gridIndex.Y * CurrentColumns + (int)gridIndex.X);

        public int CurrentColumns => ((IListStrategy)this).IsHorizontal() ? System.Math.Max(1, CurrentItems) : 1;

        public int CurrentRows => ((IListStrategy)this).IsHorizontal() ? 1 : System.Math.Max(1, CurrentItems);

        public float ScaledSpacing => ListLayout.Spacing(ListSetting, ((IListStrategy)this).IsHorizontal()) * ItemScale;

        public float HalfSign => 0.5f;

        private ListItem FirstShown => ItemsHolder.NumChildren > 0 ? ItemsHolder.GetChildAt(0) as ListItem : null;

        public float ItemHeight => ItemsHolder.NumChildren > 0 ? ItemsHolder.GetChildAt(0).Height : 0;

        public float ListItemRightMargin => FirstShown?.RightMargin ?? 0;

        public float GetItemHeightByIndex(int index) => GetItemByIndex(index)?.Height ?? ItemHeight;

        public float GetItemWidthByIndex(int index) => GetItemByIndex(index)?.Width ?? (ItemsHolder.NumChildren > 0 ? ItemsHolder.GetChildAt(0).Width : 0);

        public float GetItemHRightMarginByIndex(int index) => (GetItemByIndex(index) ?? FirstShown)?.RightMargin ?? 0;

        public float GetItemBBottomMarginByIndex(int index) => (GetItemByIndex(index) ?? FirstShown)?.BottomMargin ?? 0;

        public bool IsFixed() => IsValueAtBeginning() && IsValueAtEnd();

        /// <summary>
        /// The first and the last index within the view bounds as the items stand; past the items
        /// shown, as many more as would fill the gap at their size.
        /// </summary>
        public Tuple<int, int> VisibleRange => ListLayout.VisibleRange(ItemsHolder, ListSetting, ((IListStrategy)this).IsHorizontal(), shownFrom, ListItemCount);

        public int LastVisibleIndex => shownFrom + ItemsHolder.NumChildren - 1;

        /// <summary>
        /// The first and the last main item (from the one before the first with header).
        /// </summary>
        public Tuple<int, int> GetMainItemsRange(bool header) => Tuple.Create(System.Math.Max(FirstItemIndex, mainItemIndex - (header ? 1 : 0)), LastMainItemIndex);

        public int FirstMainItemIndex => mainItemIndex;

        public int LastMainItemIndex => ListLayout.LastInView(ItemsHolder, ListSetting, ((IListStrategy)this).IsHorizontal(), shownFrom);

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

        /// <summary>
        /// The kind of layout the strategy lays (its own until a setting names another).
        /// </summary>
        protected abstract ListStrategies Kind { get; }

        private ListStrategies? strategyType;

        public ListStrategies StrategyType { get => strategyType ?? Kind; set => strategyType = value; }

        /// <summary>
        /// Where the strategy lays the first item along its axis.
        /// </summary>
        protected abstract float ListStart(DisplayObject first);

        public int CurrentItems => ItemsHolder.NumChildren;

        public bool IsValueAtBeginning() => ListLayout.IsAtBeginning(ItemsHolder, ListSetting, shownFrom);

        public bool IsValueAtEnd() => ListLayout.IsAtEnd(ItemsHolder, ListSetting, shownFrom, ListItemCount);

        public void UpdateBounds(bool forceUpdate = false)
        {
            ListLayout.Relay(ItemsHolder, (IListStrategy)this);
            if (forceUpdate)
                ResistBounds();
        }

        public bool OutOfBounds(int index) => ListLayout.OutOfBounds(ListSetting, ListItemCount, index);

        public int NextIndex(int index, int increment) => ListLayout.NextIndex(ListSetting, ListItemCount, index, increment);

        public bool IsItemSelectable(int index) => !OutOfBounds(index);

        public int ItemIndexByChildIndex(int childIndex) => shownFrom + childIndex;

        public int ChildIndexByItemIndex(int itemIndex) => itemIndex - shownFrom;

        /// <summary>
        /// The list captures its inputs: a touch leaves its running animations on.
        /// </summary>
        public bool IsLocked { get; set; }

        public void StartDrag(TouchEventArgs e) => dragging = true;

        public void StopDrag() => dragging = false;

        public void ClearInteractions() => dragging = gliding = false;

        /// <summary>
        /// The items go first to where the value stands.
        /// </summary>
        public void ResistBounds()
        {
            float pending = laidValue - value.X;
            value.X = laidValue;
            ((IListStrategy)this).Move(((IListStrategy)this).IsHorizontal() ? new Vector2(pending, 0) : new Vector2(0, pending), shownFrom, mainItemIndex, dragging, out mainItemIndex);
        }

        /// <summary>
        /// The first item as the strategy last laid it, and where it then started.
        /// </summary>
        private DisplayObject laidItem;

        private float laidStart;

        internal void Laid(DisplayObject item, bool horizontal)
        {
            laidItem = item;
            laidStart = ListLayout.Start(item, horizontal);
        }

        /// <summary>
        /// How far the item the strategy last laid first went since (0 when it is shown no more).
        /// </summary>
        internal float MovedSinceLaid(bool horizontal)
        {
            return laidItem != null && laidItem.Parent == ItemsHolder ? ListLayout.Start(laidItem, horizontal) - laidStart : 0;
        }

        /// <summary>
        /// The items went by delta along the axis.
        /// </summary>
        internal void Moved(float delta, float minFirst, float maxLast)
        {
            this.minFirst = minFirst;
            this.maxLast = maxLast;
            laidValue -= delta;
            value.X -= delta;
            // A move by nothing (the items rebuilt where they stood) leaves where the list was sent.
            if (gliding)
                gliding = false;
            else if (delta == 0)
                return;
            else if (!dragging)
                SelectedValue = laidValue;
            else
                ValueSpring.Velocity.X = -delta;
        }

        public Point Value => value;

        public float SelectedValue { get; set; }

        public float ToNearestValue => GetValueByIndex(mainItemIndex);

        public ValueSpring ValueSpring { get; } = new ValueSpring();

        public float DefaultDamping => ToNearestMultiplier;

        /// <summary>
        /// The value at which the item stands where the first one stops, as near as the bounds let
        /// the list go; for an item not shown, where the list stands.
        /// </summary>
        public float GetValueByIndex(int index)
        {
            bool horizontal = ((IListStrategy)this).IsHorizontal();
            int childIndex = ChildIndexByItemIndex(index);
            if (childIndex < 0 || childIndex >= ItemsHolder.NumChildren)
                return laidValue;
            float itemValue = laidValue + ListLayout.Start(ItemsHolder.GetChildAt(childIndex), horizontal) - minFirst;
            if (shownFrom + ItemsHolder.NumChildren >= ListItemCount)
                itemValue = System.Math.Min(itemValue, laidValue + ListLayout.End(ItemsHolder.GetChildAt(ItemsHolder.NumChildren - 1), horizontal) - maxLast);
            if (shownFrom == 0)
                itemValue = System.Math.Max(itemValue, laidValue + ListLayout.Start(ItemsHolder.GetChildAt(0), horizontal) - minFirst);
            if (!float.IsNaN(AnimationMaxer))
                itemValue = System.Math.Min(itemValue, AnimationMaxer);
            if (!float.IsNaN(AnimationMinner))
                itemValue = System.Math.Max(itemValue, AnimationMinner);
            return itemValue;
        }

        public SnapType SnapType { get; set; }

        public ThrowCalculatesTo ThrowCalculatesTo { get; set; }

        public void SetNextValue(bool applyElasticDistance, bool toNearest)
        {
            dragging = applyElasticDistance;
            ValueSpring.Velocity.X *= ThrowMultiplier;
            value.X += ValueSpring.Velocity.X;
            gliding = true;
            SelectedValue = toNearest ? ToNearestValue : value.X + ValueSpring.Velocity.X * ThrowMultiplier / (1 - ThrowMultiplier);
        }

        public int GetIndexDistanceToValue(int index)
        {
            int distance = System.Math.Abs(index - ItemIndexByValue);
            return Looped && ListItemCount > 0 ? System.Math.Min(distance, ListItemCount - distance) : distance;
        }

        public Tuple<int, float> GetNextValidItemByIndex(int index, int direction)
        {
            int valid = ListLayout.ValidIndex((IListStrategy)this, index, direction);
            return Tuple.Create(valid, valid < 0 ? float.NaN : GetValueByIndex(valid));
        }

        public float AnimationMaxer { get; set; } = float.NaN;

        public float AnimationMinner { get; set; } = float.NaN;

        public float GetDistanceOfItemToValue(DisplayObject item) => ListLayout.DistanceToView(ListSetting, item);

        public string ToNearestName { get; set; }

        public string ThrowName { get; set; }

        public string AnimationName { get; set; }

        public string PreviousName { get; set; }

        public string NextName { get; set; }

        public int FirstValidIndex(int index, int direction) => ListLayout.ValidIndex((IListStrategy)this, index, direction);

        public int LastValidIndex(int index, int direction) => ListLayout.ValidIndex((IListStrategy)this, index, direction);

        public ListItem GetItemByIndex(int index)
        {
            int childIndex = ChildIndexByItemIndex(index);
            return childIndex >= 0 && childIndex < ItemsHolder.NumChildren ? ItemsHolder.GetChildAt(childIndex) as ListItem : null;
        }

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
