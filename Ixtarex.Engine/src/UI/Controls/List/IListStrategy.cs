using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// How a list lays out its items in their holder: placed one by one at the front or the back,
    /// and moved together by a drag.
    /// </summary>
    public interface IListStrategy
    {
        void SetItemsHolder(DisplayObjectContainer holder);

        void SetListSetting(ListSettings setting);

        void SetItemCount(int count);

        void PlaceItemFront(DisplayObject item, int index);

        void PlaceItemBack(DisplayObject item, int index);

        void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex);

        /// <summary>
        /// The count of the list's items, as last set.
        /// </summary>
        int ItemCount { get; }

        /// <summary>
        /// The index of the first item shown: as the list set it (shown from the list's start),
        /// else the first within the view as the items stand.
        /// </summary>
        int FirstVisibleIndex { get; set; }

        /// <summary>
        /// The first and the last index within the view bounds as the items stand now.
        /// </summary>
        Tuple<int, int> VisibleRange { get; }

        /// <summary>
        /// The index of the last item in the holder.
        /// </summary>
        int LastVisibleIndex { get; }

        Tuple<int, int> GetMainItemsRange(bool header);

        /// <summary>
        /// The list rebuilt its items from the first visible index.
        /// </summary>
        void OnListRebuilded();

        /// <summary>
        /// The index of the item the list stands on, as the last move left it.
        /// </summary>
        int FirstMainItemIndex { get; }

        /// <summary>
        /// The index of the last item shown that starts within the view.
        /// </summary>
        int LastMainItemIndex { get; }

        /// <summary>
        /// The index of the list's first item.
        /// </summary>
        int FirstItemIndex { get; }

        /// <summary>
        /// The index of the list's last item.
        /// </summary>
        int LastItemIndex { get; }

        /// <summary>
        /// The index of the item under where the list stands (the one nearest its start).
        /// </summary>
        int ItemIndexByValue { get; }

        /// <summary>
        /// How many items are shown now.
        /// </summary>
        int CurrentItems { get; }

        /// <summary>
        /// The list's setting as the strategy lays the items by it.
        /// </summary>
        Rectangle ListBounds { get; set; }

        Rectangle ViewBounds { get; set; }

        int IndexIncrement { get; set; }

        float RowSpacing { get; set; }

        float ColumnSpacing { get; set; }

        bool Looped { get; set; }

        float ToNearestMultiplier { get; set; }

        float ValueToValueMultiplier { get; set; }

        float ThrowMultiplier { get; set; }

        float ElasticBoundsDistance { get; set; }

        Type ItemType { get; set; }

        /// <summary>
        /// The kind of layout the strategy lays, as a list's setting names it.
        /// </summary>
        ListStrategies StrategyType { get; set; }

        float ItemScale { get; set; }

        bool IsHorizontal();

        bool IsValueAtBeginning();

        bool IsValueAtEnd();

        /// <summary>
        /// Lays the shown items again one after the other from the first one; forced, they are
        /// brought back within the list's bounds too.
        /// </summary>
        void UpdateBounds(bool forceUpdate = false);

        bool OutOfBounds(int index);

        int NextIndex(int index, int increment);

        bool IsItemSelectable(int index);

        int ItemIndexByChildIndex(int childIndex);

        int ChildIndexByItemIndex(int itemIndex);

        /// <summary>
        /// The list captures its inputs: a touch leaves its running animations on.
        /// </summary>
        bool IsLocked { get; set; }

        /// <summary>
        /// A drag of the finger starts: the items may go past the list's bounds by the elastic
        /// distance until it stops.
        /// </summary>
        void StartDrag(TouchEventArgs e);

        void StopDrag();

        void ClearInteractions();

        /// <summary>
        /// Brings the items back within the list's bounds (within the elastic distance while a drag
        /// runs).
        /// </summary>
        void ResistBounds();

        /// <summary>
        /// How far the item is from where the list stands (the centre of its view).
        /// </summary>
        float GetDistanceOfItemToValue(DisplayObject item);

        /// <summary>
        /// Where the list stands along its axis: how far its items went back from where they
        /// started. Set, the items are brought to it by ResistBounds.
        /// </summary>
        Point Value { get; }

        /// <summary>
        /// Where the list last stood outside a drag, or is sent to.
        /// </summary>
        float SelectedValue { get; set; }

        /// <summary>
        /// The value at which the list rests on the item nearest where it stands, within its bounds.
        /// </summary>
        float ToNearestValue { get; }

        ValueSpring ValueSpring { get; }

        /// <summary>
        /// The share of the way left that the value goes each frame of a snap.
        /// </summary>
        float DefaultDamping { get; }

        /// <summary>
        /// The value at which the item of the index stands where the list rests on it.
        /// </summary>
        float GetValueByIndex(int index);

        /// <summary>
        /// The names of the list's animations running now (the snap, the throw, the animation to a
        /// value, the steps back and on), null when they do not run.
        /// </summary>
        string ToNearestName { get; set; }

        string ThrowName { get; set; }

        string AnimationName { get; set; }

        string PreviousName { get; set; }

        string NextName { get; set; }

        /// <summary>
        /// What the list reports when it comes to rest, and where a throw takes it.
        /// </summary>
        SnapType SnapType { get; set; }

        ThrowCalculatesTo ThrowCalculatesTo { get; set; }

        /// <summary>
        /// One frame of a throw: the value goes on by its velocity, which the throw multiplier
        /// slows; SelectedValue becomes where it comes to rest (the nearest value within the bounds
        /// when toNearest). The items may go past the bounds by the elastic distance when asked.
        /// </summary>
        void SetNextValue(bool applyElasticDistance, bool toNearest);

        /// <summary>
        /// How many items the index is from the item under the value (round the list when looped).
        /// </summary>
        int GetIndexDistanceToValue(int index);

        /// <summary>
        /// The first selectable index from the index in the direction, and the value at which the
        /// list rests on it (NaN when there is none).
        /// </summary>
        Tuple<int, float> GetNextValidItemByIndex(int index, int direction);

        /// <summary>
        /// The highest and lowest values an animation to an item goes to (NaN: no limit).
        /// </summary>
        float AnimationMaxer { get; set; }

        float AnimationMinner { get; set; }

        int FirstValidIndex(int index, int direction);

        int LastValidIndex(int index, int direction);
    
        /// <summary>
        /// The item shown for an item index; null when none of the list's items shows it.
        /// </summary>
        ListItem GetItemByIndex(int index);

        /// <summary>
        /// The item indexes selected, the oldest first.
        /// </summary>
        List<int> SelectedIndexes { get; }

        int MaxSelectableItems { get; }

        void SetMaxSelectableItems(int count);

        /// <summary>
        /// A tap on a selected item deselects it.
        /// </summary>
        bool DeselectWhenSelected { get; set; }

        /// <summary>
        /// At the most selected, a new selection drops the oldest one.
        /// </summary>
        bool DeselectOldest { get; set; }

        void AddSelectedIndex(int index);

        /// <summary>
        /// Takes a position in SelectedIndexes, not an item index.
        /// </summary>
        void DeselectItemAt(int index);

        void DeselectOldestSelection();

        /// <summary>
        /// The selectable item shown nearest to where the list stands, and its index (as the list
        /// last found them).
        /// </summary>
        int SelectedIndexByItemIndex { get; set; }

        DisplayObject SelectedItemByIndex { get; set; }

        /// <summary>
        /// How many items the list shows from its first visible index: those that reach into its
        /// view from where the first of them stands (one while none is shown), no more than are left.
        /// </summary>
        int VisibleItems { get; }

        /// <summary>
        /// The item index of a place among the items shown (from the first visible index).
        /// </summary>
        int GetItemIndexByVisibleIndex(int visibleIndex);

        /// <summary>
        /// How many items the first visible index went back since the items shown were laid: less
        /// than 0 when it went on (so many of them are out).
        /// </summary>
        int GetDeltaItemsCount();

        /// <summary>
        /// The entry of the data provider for an item index (null: none).
        /// </summary>
        object GetDataProvider(int index);

        /// <summary>
        /// The column and the row of an item index, and the item shown there.
        /// </summary>
        Vector2 GetGridIndexByIndex(int index);

        ListItem GetItemByGridIndex(Vector2 gridIndex);

        int CurrentColumns { get; }

        int CurrentRows { get; }

        /// <summary>
        /// The spacing along the list's axis at the items' scale.
        /// </summary>
        float ScaledSpacing { get; }

        /// <summary>
        /// The share of an item's size from its registration point to its middle.
        /// </summary>
        float HalfSign { get; }

        /// <summary>
        /// The sizes and margins of the items (of the item shown for an index; else of the first
        /// shown, 0 when none is).
        /// </summary>
        float ItemHeight { get; }

        float ListItemRightMargin { get; }

        float GetItemHeightByIndex(int index);

        float GetItemWidthByIndex(int index);

        float GetItemHRightMarginByIndex(int index);

        float GetItemBBottomMarginByIndex(int index);

        /// <summary>
        /// The list shows all its items: it has nothing to scroll.
        /// </summary>
        bool IsFixed();
    }
}
