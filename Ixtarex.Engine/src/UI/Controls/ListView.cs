using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
using Ixtarex.Util;
using Math = System.Math;

namespace Ixtarex.Engine.UI.Controls
{
	public partial class ListView : ContainerControl, IList, IFastAccess
	{
		/// <summary>
		/// Builds the display object for the item at itemIndex.
		/// </summary>
		public delegate DisplayObject CreateItemDelegate(int itemIndex, params object[] args);
		public CreateItemDelegate CreateItemFunction;

		protected int itemCount = 0;
		/// <summary>
		/// Setting the count always raises ItemCountSet, even when the value does not change.
		/// </summary>
		public int ItemCount { get { return itemCount; } [MethodImpl(MethodImplOptions.NoInlining)] set { itemCount = value; Log.Debug("ItemCount = " + value); DisplayList(); OnItemCountSet(); } }

		/// <summary>
		/// The smallest power of two not below count: the slots a tile list lays out for count items.
		/// </summary>
		public static int NumberToNextPowerOf2(int count)
		{
			return (int)System.Numerics.BitOperations.RoundUpToPowerOf2((uint)count);
		}

		private int maxSelectableItems = 1;
		public int MaxSelectableItems { get { return maxSelectableItems; } [MethodImpl(MethodImplOptions.NoInlining)] set { maxSelectableItems = value; } }
		/// <summary>
		/// Kept in selection order, so index 0 is the oldest selection, which DeselectOldest relies
		/// on.
		/// </summary>
		public List<int> selectedIndexes = new List<int>();
		protected List<int> deselectedIndexes = new List<int>();
		public int[] SelectedIndexes { [MethodImpl(MethodImplOptions.NoInlining)] set { SetSelectedIndexes(value); } }
		/// <summary>
		/// Clears the list, then applies the usual selection rules to the single index (none for
		/// INVALID_INDEX).
		/// </summary>
		public int SelectedIndex { [MethodImpl(MethodImplOptions.NoInlining)] set { selectedIndexes.Clear(); if (value != INVALID_INDEX) AddSelectedIndex(value); } }
		private bool deselectWhenSelected = false;
		public bool DeselectWhenSelected { [MethodImpl(MethodImplOptions.NoInlining)] set { deselectWhenSelected = value; } }
		private bool deselectOldest = false;
		public bool DeselectOldest { [MethodImpl(MethodImplOptions.NoInlining)] set { deselectOldest = value; } }

		public static readonly int INVALID_INDEX = -1;

		/// <summary>
		/// Each event accessor removes before adding, so a handler is never registered twice.
		/// </summary>
		private EventHandler itemCountSet;
		public event EventHandler ItemCountSet { [MethodImpl(MethodImplOptions.NoInlining)] add { itemCountSet -= value; itemCountSet += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { itemCountSet -= value; } }

		private ItemCreatedDelegate itemCreated;
		public event ItemCreatedDelegate ItemCreated { [MethodImpl(MethodImplOptions.NoInlining)] add { itemCreated -= value; itemCreated += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { itemCreated -= value; } }

		private ItemDisposedDelegate itemDisposed;
		public event ItemDisposedDelegate ItemDisposed { [MethodImpl(MethodImplOptions.NoInlining)] add { itemDisposed -= value; itemDisposed += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { itemDisposed -= value; } }

		private ItemDataDelegate itemData;
		public event ItemDataDelegate ItemData { [MethodImpl(MethodImplOptions.NoInlining)] add { itemData -= value; itemData += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { itemData -= value; } }

		private ItemHoldDelegate itemHold;
		public event ItemHoldDelegate ItemHold { [MethodImpl(MethodImplOptions.NoInlining)] add { itemHold -= value; itemHold += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { itemHold -= value; } }

		private ItemSelectDelegate itemSelect;
		public event ItemSelectDelegate ItemSelect { [MethodImpl(MethodImplOptions.NoInlining)] add { itemSelect -= value; itemSelect += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { itemSelect -= value; } }

		private ItemDeselectDelegate itemDeselect;
		public event ItemDeselectDelegate ItemDeselect { [MethodImpl(MethodImplOptions.NoInlining)] add { itemDeselect -= value; itemDeselect += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { itemDeselect -= value; } }
		
		private ItemTapDelegate itemTap;
		public event ItemTapDelegate ItemTap { [MethodImpl(MethodImplOptions.NoInlining)] add { itemTap -= value; itemTap += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { itemTap -= value; } }
		
		private ItemTapDelegate itemTouchEnd;
		public event ItemTapDelegate ItemTouchEnd { [MethodImpl(MethodImplOptions.NoInlining)] add { itemTouchEnd -= value; itemTouchEnd += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { itemTouchEnd -= value; } }

		private Type _itemType = typeof(Type);
		private object dataProvider;
		/// <summary>
		/// The items' data, one entry an item (an array or a list); a collection set here is shown
		/// at once, one item an entry (RefreshList), by a list that knows how to make its items.
		/// </summary>
		public object DataProvider { get { return dataProvider; } set { dataProvider = value; if (value is System.Collections.ICollection && (ItemType != null || CreateItemFunction != null)) { RefreshList(); } } }

		/// <summary>
		/// The type of the items the list makes (its item renderer).
		/// </summary>
		public Type ItemType { get { return _itemType; } [MethodImpl(MethodImplOptions.NoInlining)] set{_itemType = value;} }
		protected Sprite holder;

		#region Fast Access

		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;

		private const int TOKEN_ItemCount = 1;
		private const int TOKEN_MaxSelectableItems = 2;
		private const int TOKEN_SelectedIndexes = 3;
		private const int TOKEN_SelectedIndex = 4;
		private const int TOKEN_DeselectWhenSelected = 5;
		private const int TOKEN_DeselectOldest = 6;

		#endregion

		/// <summary>
		/// As many items as the list holds may be selected at once (MaxSelectableItems).
		/// </summary>
		public const int SELECTION_MULTIPLE = int.MaxValue;

		/// <summary>
		/// A list of a screen's timeline, its items list items showing its data.
		/// </summary>
		public ListView() : this(typeof(FdkItemRenderer))
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ListView(Type itemType) : base()
		{
			ItemType = itemType;

			Init();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Init()
		{
			// Resets to single selection; runs from the constructor, after ItemType is set.
			maxSelectableItems = 1;
			holder = new Sprite();
			AddChild(holder);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnItemTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			if (itemTouchEnd != null) {
				// The sender must have an int field named "Index", which is read by reflection.
				itemTouchEnd(this, ItemArgs(sender));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnItemTap(object sender, TouchEventArgs touchEvent)
		{
			Log.Debug("OnItemTap ListView");
			if (itemTap != null) {
				itemTap(this, ItemArgs(sender));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnItemHold(object sender, TouchEventArgs touchEvent)
		{
			if (itemHold != null) {
				itemHold(this, ItemArgs(sender));
			}
		}

		/// <summary>
		/// The item a touch was on, at its index (its int field "Index", read by reflection), with
		/// the data it shows.
		/// </summary>
		private ListViewItemEventArgs ItemArgs(object item)
		{
			return new ListViewItemEventArgs(item as DisplayObject, (int)Reflection.GetFieldValue(item, "Index"), (item as FdkItemRenderer)?.Data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnItemDeselect(int index)
		{
			if (itemDeselect != null) {
				itemDeselect(this, new ListViewItemEventArgs(index));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnItemSelect(int index)
		{
			if (itemSelect != null) {
				itemSelect(this, new ListViewItemEventArgs(index));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnItemCountSet()
		{
			if (itemCountSet != null) {
				itemCountSet(this, null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetSelectedIndexes(int[] indexes)
		{
			// Indexes already selected are skipped, so the array cannot toggle them off; a null
			// array throws.
			int count = indexes.Length;

			for (int i = 0; i < count; ++i)
			{
				int index = indexes[i];

				if (selectedIndexes.Contains(index)) {
					continue;
				}

				AddSelectedIndex(index);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void AddSelectedIndex(int index)
		{
			// A maximum of zero turns selection off completely.
			if (maxSelectableItems == 0)
			{
				return;
			}

			if ((deselectWhenSelected) && (selectedIndexes.Contains(index) == true))
			{
				// Remove from exisiting collection
				while (selectedIndexes.Contains(index))
				{
					selectedIndexes.Remove(index);
				}

				DeselectItemAt(index);
				OnItemDeselect(index);
			}
			else
			{
				if (selectedIndexes.Count < maxSelectableItems)
				{
					// At least one free slot
					selectedIndexes.Add(index);
				}
				// We have reached the maximum => replace the user selection if allowed
				else if (maxSelectableItems >= 1)
				{
					// Oldest-first replacement. Max 2 with [3, 5] selected and 7 chosen: 3 is
					// deselected and reported, and the list becomes [5, 7]. A single selection
					// always moves to the new item.
					if (deselectOldest || maxSelectableItems == 1)
					{
						int oldestIndex = selectedIndexes[0];

						DeselectItemAt(oldestIndex);

						selectedIndexes.RemoveAt(0);

						OnItemDeselect(oldestIndex);

						selectedIndexes.Add(index);
					}
					else
					{
						// in this case a new index will not be added if we reached the maximum of selected indexes
						return;
					}
				}

				SelectItemAt(index);
				OnItemSelect(index);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void DeselectItemAt(int index)
		{
			// Wraps the index into 0..itemCount-1, so itemCount must be positive. With 5 items, -1
			// becomes 4 and 7 becomes 2.
			while (index < 0) {
				index += itemCount;
			}

			index %= itemCount;

			// The child at that position must be an FdkItemRenderer, or the cast throws.
			FdkItemRenderer itemRenderer = (FdkItemRenderer)holder.GetChildAt(index);

			if (itemRenderer != null)
			{
				itemRenderer.Selected = false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SelectItemAt(int index)
		{
			while (index < 0) {
				index += itemCount;
			}

			index %= itemCount;

			FdkItemRenderer itemRenderer = (FdkItemRenderer)holder.GetChildAt(index);

			if (itemRenderer != null)
			{
				itemRenderer.Selected = true;
			}
		}

		/// <summary>
		/// Shows one item an index in the holder, in order: made by CreateItemFunction, else a new
		/// ItemType; given its Index, selected when its index is, and reporting its taps, holds and
		/// touch ends. The items shown before go (ItemDisposed); ItemCreated, then ItemData, are
		/// raised for each new one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void DisplayList()
		{
			for (int i = holder.NumChildren - 1; i >= 0; --i)
			{
				DisplayObject old = holder.GetChildAt(i);
				holder.RemoveChildAt(i);
				if (itemDisposed != null) {
					itemDisposed(this, new ListViewItemEventArgs(i) { DisplayItem = old });
				}
			}

			for (int i = 0; i < itemCount; ++i)
			{
				DisplayObject item = CreateItemFunction != null ? CreateItemFunction(i) : (DisplayObject)Activator.CreateInstance(ItemType);
				item.GetType().GetField("Index")?.SetValue(item, i);
				InteractiveObject interactive = item as InteractiveObject;
				if (interactive != null) {
					interactive.TouchTap += OnItemTap;
					interactive.TouchHold += OnItemHold;
					interactive.TouchEnd += OnItemTouchEnd;
				}
				holder.AddChild(item);

				object data = (DataProvider as System.Collections.IList)?[i];
				if (item is FdkItemRenderer) {
					((FdkItemRenderer)item).Selected = selectedIndexes.Contains(i);
					((FdkItemRenderer)item).Data = data;
				}
				if (itemCreated != null) {
					itemCreated(this, new ListViewItemEventArgs(i) { DisplayItem = item });
				}
				if (itemData != null) {
					itemData(this, new ListViewItemEventArgs(i) { DisplayItem = item, Data = data });
				}
			}
		}

		/// <summary>
		/// The items given one by one, which Initialize shows in the order given.
		/// </summary>
		private List<DisplayObject> addedItems = new List<DisplayObject>();

		/// <summary>
		/// Adds an item made by the caller to the items Initialize shows.
		/// </summary>
		public void AddItem(DisplayObject item)
		{
			addedItems.Add(item);
		}

		/// <summary>
		/// Shows the items given through AddItem, one an index.
		/// </summary>
		public void Initialize()
		{
			CreateItemFunction = (index, args) => addedItems[index];
			ItemCount = addedItems.Count;
		}

		/// <summary>
		/// The item shown at that index, as DisplayList put it in the holder.
		/// </summary>
		public DisplayObject GetItemAt(int index)
		{
			return holder.GetChildAt(index);
		}

		/// <summary>
		/// Shows one item an entry of DataProvider again (none when it holds no collection).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshList()
		{
			ItemCount = DataProvider is System.Collections.ICollection ? ((System.Collections.ICollection)DataProvider).Count : 0;
		}

		/// <summary>
		/// Moves the items so that the given offset shows at the list's top left; a null coordinate
		/// stays as it is.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ScrollToPosition(float? x, float? y)
		{
			if (x != null) {
				holder.X = -x.Value;
			}
			if (y != null) {
				holder.Y = -y.Value;
			}
		}

		#region Fast Access

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				// Each case sets the property, so its side effects run, such as the ItemCountSet
				// event.
				case TOKEN_ItemCount:
				{
					ItemCount = (int)value;
					break;
				}

				case TOKEN_MaxSelectableItems:
				{
					MaxSelectableItems = (int)value;
					break;
				}

				case TOKEN_SelectedIndexes:
				{
					SelectedIndexes = (int[])value;
					break;
				}

				case TOKEN_SelectedIndex:
				{
					SelectedIndex = (int)value;
					break;
				}

				case TOKEN_DeselectWhenSelected:
				{
					DeselectWhenSelected = (bool)value;
					break;
				}

				case TOKEN_DeselectOldest:
				{
					DeselectOldest = (bool)value;
					break;
				}

				default:
				{
					GenericFastAccess.SetFastValue(this, token, level, value);
					break;
				}
			}
		}

		#endregion
	}
}
