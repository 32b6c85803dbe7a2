using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Utils;

namespace Ixtarex.Engine.UI.Controls
{
	[FastAccess]
	public class ScrollableListView : ContainerControl, IList
	{
		#region Delegates

		public delegate DisplayObject CreateItemDelegate(int itemIndex, params object[] args);

		public delegate Type GetItemTypeDelegate(int itemIndex);

		public delegate void IndexChangeDelegate(object sender, ListViewIndexEventArgs e);

		public delegate void ItemDistanceDelegate(DisplayObject displayItem, float distance);

		public delegate void StartDragDelegate(object sender, EventArgs e);

		public delegate void StartMoveDelegate(object sender, EventArgs e);

		public delegate void StopDragDelegate(object sender, EventArgs e);

		public delegate void StopMoveDelegate(object sender, EventArgs e);

		#endregion


		#region Fields

		/// <summary>
		/// Marks indexes not yet set; firstMainItemIndex at this value means no list has been
		/// built.
		/// </summary>
		public static readonly int INVALID_INDEX = -1;

		protected bool atBeginning;
		protected bool atEnd;
		protected bool captureInputs;
		public ScrollableListView.CreateItemDelegate CreateItemFunction;
		private EventHandler itemCountSet;
		private EventHandler selectedItemChanged;
		private int lastDisplayedIndex = INVALID_INDEX;
		private bool isInitialized;
		private bool isListBuilt;
		private bool isCapturing;
		private Ixtarex.Engine.UI.Controls.List.ItemCreatedDelegate itemCreated;
		private Ixtarex.Engine.UI.Controls.List.ItemDisposedDelegate itemDisposed;
		private Ixtarex.Engine.UI.Controls.List.ItemDataDelegate itemData;
		private Ixtarex.Engine.UI.Controls.List.ItemTapDelegate itemTap;
		private Ixtarex.Engine.UI.Controls.List.ItemHoldDelegate itemHold;
		private Ixtarex.Engine.UI.Controls.List.ItemSelectDelegate itemSelect;
		private Ixtarex.Engine.UI.Controls.List.ItemDeselectDelegate itemDeselect;
		private ScrollableListView.GetItemTypeDelegate getItemTypeFunction;
		private ScrollableListView.IndexChangeDelegate indexChanged;
		private ScrollableListView.StartDragDelegate startDrag;
		private ScrollableListView.StopDragDelegate stopDrag;
		private ScrollableListView.StartMoveDelegate startMove;
		private ScrollableListView.StopMoveDelegate stopMove;
		private ListSettings settings = new ListSettings();
		public ScrollableListView.ItemDistanceDelegate ItemDistance;
		protected bool isDragging;
		protected bool isMoving;
		protected bool isThrowing;
		protected List<int> selectedIndexes = new List<Int32>();
		protected Sprite holder;
		protected Sprite hitzone;
		protected int firstMainItemIndex = INVALID_INDEX;
		protected int firstVisibleIndex = INVALID_INDEX;
		protected int itemCount;
		protected ObjectsPool<DisplayObject> pool;
		public bool PreventsTouchEndPropagation;
		protected int throwCount;
		protected int totalThrow;
		protected IListStrategy Strategy;
		protected bool showBounds;
		/// <summary>
		/// valueIndex is the item under the current value; valueToIndex is the target of the
		/// running animation.
		/// </summary>
		protected int valueIndex;
		protected int valueToIndex;
		/// <summary>
		/// Where the finger was at its last move, and how far it went then (the drift's start
		/// speed).
		/// </summary>
		private Vector2 lastTouch;
		private Vector2 throwVelocity;
		/// <summary>
		/// Where the main item stands at rest, which an animation brings its target to.
		/// </summary>
		private Vector2 valueSlot;
		/// <summary>
		/// The view bounds' area: the holder's mask.
		/// </summary>
		private Sprite viewMask;

		#endregion


		#region Properties

		public int ItemCount
		{
			set
			{
				Strategy.SetItemCount(value);
				OnItemCountSet();
			}
		}

		public event EventHandler ItemCountSet
		{
			add => itemCountSet += value;
			remove => itemCountSet -= value;
		}

		public event EventHandler SelectedItemChanged
		{
			add => selectedItemChanged += value;
			remove => selectedItemChanged -= value;
		}

		public int MaxSelectableItems
		{
			set => Strategy.SetMaxSelectableItems(value);
		}

		public List<int> SelectedIndexes
		{
			set => SetSelectedIndexes(value);
		}

		public int SelectedIndex
		{
			set => SetSelectedIndexes(new List<Int32> { value });
		}

		public bool DeselectWhenSelected
		{
			set => Strategy.DeselectWhenSelected = value;
		}

		public bool DeselectOldest
		{
			set => Strategy.DeselectOldest = value;
		}

		public bool AtBeginning
		{
			set => atBeginning = value;
		}

		public bool AtEnd
		{
			set => atEnd = value;
		}

		public int DataIndex
		{
			set => DisplayList(value);
		}

		public int Value
		{
			set => DataIndex = value;
		}

		public Rectangle ListBounds
		{
			// Order matters: store the bounds, redraw the mask, force a bounds update, force a
			// rebuild, then refresh the edge flags.
			set
			{
				Strategy.ListBounds = value;
				AddMask();
				Strategy.UpdateBounds(true);
				ChangeListValue(true);
				atBeginning = Strategy.IsValueAtBeginning();
				atEnd = Strategy.IsValueAtEnd();
			}
		}

		public Rectangle ViewBounds
		{
			// Same order as ListBounds.
			set
			{
				Strategy.ViewBounds = value;
				AddMask();
				Strategy.UpdateBounds(true);
				ChangeListValue(true);
				atBeginning = Strategy.IsValueAtBeginning();
				atEnd = Strategy.IsValueAtEnd();
			}
		}

		public bool ShowBounds
		{
			set
			{
				showBounds = value;
				ShowOrHideBounds();
			}
		}

		public bool IsLocked
		{
			set
			{
				captureInputs = value;
			}
		}

		public event Ixtarex.Engine.UI.Controls.List.ItemCreatedDelegate ItemCreated
		{
			add => itemCreated += value;
			remove => itemCreated -= value;
		}

		public event Ixtarex.Engine.UI.Controls.List.ItemDisposedDelegate ItemDisposed
		{
			add => itemDisposed += value;
			remove => itemDisposed -= value;
		}

		public event Ixtarex.Engine.UI.Controls.List.ItemDataDelegate ItemData
		{
			add => itemData += value;
			remove => itemData -= value;
		}

		public event Ixtarex.Engine.UI.Controls.List.ItemTapDelegate ItemTap
		{
			add => itemTap += value;
			remove => itemTap -= value;
		}

		public event Ixtarex.Engine.UI.Controls.List.ItemHoldDelegate ItemHold
		{
			add => itemHold += value;
			remove => itemHold -= value;
		}

		public event Ixtarex.Engine.UI.Controls.List.ItemSelectDelegate ItemSelect
		{
			add => itemSelect += value;
			remove => itemSelect -= value;
		}

		public event Ixtarex.Engine.UI.Controls.List.ItemDeselectDelegate ItemDeselect
		{
			add => itemDeselect += value;
			remove => itemDeselect -= value;
		}

		public event GetItemTypeDelegate GetItemTypeFunction
		{
			add => getItemTypeFunction += value;
			remove => getItemTypeFunction -= value;
		}

		public event ScrollableListView.IndexChangeDelegate IndexChanged
		{
			add => indexChanged += value;
			remove => indexChanged -= value;
		}

		public event ScrollableListView.StartDragDelegate StartDrag
		{
			add => startDrag += value;
			remove => startDrag -= value;
		}

		public event ScrollableListView.StopDragDelegate StopDrag
		{
			add => stopDrag += value;
			remove => stopDrag -= value;
		}

		public event ScrollableListView.StartMoveDelegate StartMove
		{
			add => startMove += value;
			remove => startMove -= value;
		}

		public event ScrollableListView.StopMoveDelegate StopMove
		{
			add => stopMove += value;
			remove => stopMove -= value;
		}

		[Category("Settings")]
		public ListSettings Setting
		{
			get => settings;
			private set => settings = value;
		}

		[Category("Settings")]
		public bool RefreshSetting
		{
			set
			{
				// Does nothing without a strategy, as with the designer constructor; otherwise
				// Setting is pushed into the strategy and the list is rebuilt.
				if (Strategy != null)
				{
					Strategy.IndexIncrement = Setting.IndexIncrements;
					Strategy.RowSpacing = Setting.RowSpacing;
					Strategy.ColumnSpacing = Setting.ColumnSpacing;
					Strategy.Looped = Setting.Looped;
					Strategy.ToNearestMultiplier = Setting.ToNearestMultiplier;
					Strategy.ValueToValueMultiplier = Setting.ValueToValueMultiplier;
					Strategy.ThrowMultiplier = Setting.ThrowMultiplier;
					Strategy.ElasticBoundsDistance = Setting.ElasticBoundsDistance;
					Strategy.ItemType = Setting.ItemType;
					Strategy.ItemScale = Setting.ItemScale;

					Strategy.ListBounds = Setting.ListBounds;
					Strategy.ViewBounds = Setting.ViewBounds;
					DisplayList();
					ChangeListValue();
					atBeginning = Strategy.IsValueAtBeginning();
					atEnd = Strategy.IsValueAtEnd();
					Strategy.UpdateBounds(true);

					AddMask();
				}
			}
		}

		public int VisibleItems => Strategy.CurrentItems;

		#endregion


		#region Initialization

		public ScrollableListView(IListStrategy strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1.0f, int indexIncrement = 1, float rowSpacing = 0.0f, float columnSpacing = 0.0f, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20.0f)
		{
			Strategy = strategy;
			Setting = new ListSettings(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, rowSpacing, columnSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance);
			Init();
		}

		public ScrollableListView(ListSettings setting) : this(setting.Strategy, setting.ItemType, setting.ListBounds, setting.ViewBounds, setting.ItemScale, setting.IndexIncrements, setting.RowSpacing, setting.ColumnSpacing, setting.Looped, setting.ToNearestMultiplier, setting.ValueToValueMultiplier, setting.ThrowMultiplier, setting.ElasticBoundsDistance)
		{ }

		/// <summary>
		/// Init is not called, so Strategy, pool and holder stay null, and most members dereference
		/// them.
		/// </summary>
		public ScrollableListView()
		{
			// Designer requirement
		}

		/// <summary>
		/// All items live in holder, which AddMask later masks; the hitzone under it shows the list
		/// bounds. The list takes the touches on its area and those of its items.
		/// </summary>
		protected virtual void Init()
		{
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
			pool = new ObjectsPool<DisplayObject>(20);

			hitzone = new Sprite();
			this.AddChild(hitzone);
			holder = new Sprite();
			this.AddChild(holder);
			Strategy.SetItemsHolder(holder);
			Strategy.SetListSetting(Setting);

			MouseEnabled = true;
			TouchBegin += TouchBeginHandler;
			TouchMove += TouchMoveHandler;
			TouchEnd += TouchEndHandler;
		}

		/// <summary>
		/// The hitzone covers the list bounds.
		/// </summary>
		private void AddedToStageHandler(object sender, EventArgs e)
		{
			hitzone.X = Setting.ListBounds.X;
			hitzone.Y = Setting.ListBounds.Y;
			hitzone.Width = Setting.ListBounds.Width;
			hitzone.Height = Setting.ListBounds.Height;
			ShowOrHideBounds();
			AddMask();
			DisplayList();
			ChangeListValue();
			atBeginning = Strategy.IsValueAtBeginning();
			atEnd = Strategy.IsValueAtEnd();
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Resets the flags, stops all three animations, then shows the items for the resting
		/// position.
		/// </summary>
		public virtual void ClearInteractions()
		{
			isDragging = false;
			isMoving = false;
			isThrowing = false;
			Strategy.ClearInteractions();
			StopToNearest();
			StopThrowEffect();
			StopAnimateToValue();
			ChangeListValue();
		}

		#endregion


		#region General Interaction Handler

		protected void TouchBeginHandler(object sender, Flash.Display.TouchEventArgs e)
		{
			// Without input capture, any snap, throw or animation is stopped and the flags are
			// reset before the new drag. With capture, only isMoving is reset and running
			// animations continue.
			if (!captureInputs)
			{
				StopToNearest();
				ClearInteractions();
			}
			else
			{
				isMoving = false;
			}

			Strategy.StartDrag(e);
			lastTouch = e.LocationInStage;
			isCapturing = true;
		}

		/// <summary>
		/// The first move of the finger starts the drag (startDrag); each move takes the items
		/// along by as much.
		/// </summary>
		private void TouchMoveHandler(object sender, Flash.Display.TouchEventArgs e)
		{
			if (!isCapturing)
				return;

			throwVelocity = e.LocationInStage - lastTouch;
			lastTouch = e.LocationInStage;
			if (!isDragging)
			{
				isDragging = true;
				isMoving = true;
				startDrag?.Invoke(this, EventArgs.Empty);
			}

			MoveItemsBy(throwVelocity);
			ChangeListValue();
		}

		private void CaptureTouchOverHandler(object sender, Flash.Display.TouchEventArgs touchEvent)
		{
			if (this.Contains(touchEvent.Target as DisplayObject))
			{
				// A touch over any descendant starts a list drag.
				TouchBeginHandler(this, touchEvent);
			}
		}

		private void CaptureTouchEndHandler(object sender, Flash.Display.TouchEventArgs e)
		{
			if (this.Contains(e.Target as DisplayObject) && PreventsTouchEndPropagation)
			{
				e.StopPropaggation();
			}
		}

		/// <summary>
		/// After a drag the end is consumed so items get no tap, the strategy's drag ends and the
		/// list drifts on. Otherwise, unless propagation was already stopped, a touch on an item (or
		/// on its area) counts as a tap and any other touch ends the strategy drag; the list keeps
		/// the end from its parents when it prevents its propagation. stopDrag fires at each end.
		/// </summary>
		private void TouchEndHandler(object sender, Flash.Display.TouchEventArgs e)
		{
			isDragging = false;
			isCapturing = false;
			if (isMoving)
			{
				e.StopPropaggation();
				Strategy.StopDrag();
				StartThrowEffect();
				stopDrag?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				if (!e.Consumed)
				{
					DisplayObject item = DisplayItemOf(e.Target as DisplayObject) ?? holder.Children.LastOrDefault(child => child.HitTestPoint(e.LocationInStage.X, e.LocationInStage.Y));
					if (item == null)
					{
						Strategy.StopDrag();
					}
					else
					{
						OnItemTap(item, e);
					}

					if (stopDrag != null)
					{
						StopDragDelegate handler = stopDrag;
						if (handler != null)
							handler(this, EventArgs.Empty);
					}
				}
				if (PreventsTouchEndPropagation)
					e.StopPropaggation();
			}
		}

		private void ControllerResetHandler(object sender, EventArgs e)
		{
			ClearInteractions();
		}

		/// <summary>
		/// The count is taken from Strategy.ItemCount, and the event fires only when it changes; the
		/// items are shown again from the first one shown, or the last one when fewer are left.
		/// </summary>
		protected void OnItemCountSet()
		{
			if (itemCount != Strategy.ItemCount)
			{
				itemCount = Strategy.ItemCount;
				UpdateItems();
				DisplayList(System.Math.Max(0, System.Math.Min(firstVisibleIndex, itemCount - 1)));
				itemCountSet?.Invoke(this, EventArgs.Empty);
			}
		}

		protected void OnSelectedItemChanged()
		{
			UpdateItems();
			selectedItemChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Refreshes each displayed item's selection state and records the selectable item closest
		/// to the current value by absolute distance.
		/// </summary>
		protected virtual void UpdateItems()
		{
			// NaN marks "none found yet", so the first selectable item is always taken.
			float smallestDist = Single.NaN;
			int closestSelectableIndex = 0;
			DisplayObject closestSelectableDisplayItem = null;
			for (int i = 0; i < holder.NumChildren; i++)
			{
				FdkItemRenderer displayItem = holder.GetChildAt(i) as FdkItemRenderer;
				int itemIndex = Strategy.ItemIndexByChildIndex(i);
				if (Strategy.OutOfBounds(itemIndex))
					continue;

				float distance = Strategy.GetDistanceOfItemToValue(holder.GetChildAt(i));
				if (Strategy.IsItemSelectable(itemIndex) && (Single.IsNaN(smallestDist) || System.Math.Abs(distance) < smallestDist))
				{
					smallestDist = System.Math.Abs(distance);
					closestSelectableIndex = itemIndex;
					closestSelectableDisplayItem = holder.GetChildAt(i);
				}

				int selectedIndex = selectedIndexes.IndexOf(itemIndex);
				if (displayItem != null)
					displayItem.Selected = Strategy.IsItemSelectable(itemIndex) && selectedIndex > -1;
			}

			// When no displayed item is selectable, index 0 and a null item are stored.
			Strategy.SelectedIndexByItemIndex = closestSelectableIndex;
			Strategy.SelectedItemByIndex = closestSelectableDisplayItem;
		}

		/// <summary>
		/// index is a child index in holder, and out-of-range values are ignored. The item goes
		/// back to the pool and itemDisposed is raised.
		/// </summary>
		protected virtual void RemoveDisplayItem(int index)
		{
			if (index < 0 || index >= holder.NumChildren)
				return;

			var obj = holder.GetChildAt(index);
			holder.RemoveChildAt(index);
			if (obj != null)
			{
				int index1 = Strategy.ItemIndexByChildIndex(index);
				pool.FreeObject(obj);
				itemDisposed?.Invoke(this, new ListViewItemEventArgs(index1) { DisplayItem = obj });
			}
		}

		/// <summary>
		/// A tap on an item selects it, or deselects it when it was selected and the list
		/// deselects on such a tap.
		/// </summary>
		protected virtual void OnItemTap(object sender, Flash.Display.TouchEventArgs touchEvent)
		{
			DisplayObject item = sender as DisplayObject;
			int index = Strategy.ItemIndexByChildIndex(holder.GetChildIndex(item));

			if (!Strategy.IsItemSelectable(index))
				return;

			int selectIndex = selectedIndexes.IndexOf(index);

			if (selectIndex > -1)
			{
				if (Strategy.DeselectWhenSelected)
					DeselectItemAt(selectIndex);
			}
			else
			{
				SelectItemAt(index);
			}

			itemTap?.Invoke(this, new ListViewItemEventArgs(index) { DisplayItem = item });
		}

		protected void OnItemHold(object sender, Flash.Display.TouchEventArgs touchEvent)
		{
			DisplayObject item = DisplayItemOf(sender as DisplayObject);
			if (item != null)
				itemHold?.Invoke(this, new ListViewItemEventArgs(firstVisibleIndex + holder.GetChildIndex(item)) { DisplayItem = item });
		}

		/// <summary>
		/// Adds to the current selection without clearing it; UpdateItems runs once after all adds.
		/// </summary>
		protected void SetSelectedIndexes(List<int> indexes)
		{
			foreach (var index in indexes)
			{
				AddSelectedIndex(index);
			}

			UpdateItems();
		}

		/// <summary>
		/// Ignored when the index is already selected or is not selectable. Below the limit it is
		/// added. At the limit the index is added only if DeselectOldest is set, by first dropping
		/// the oldest selection (itemDeselect is raised for it); otherwise it is ignored.
		/// </summary>
		protected void AddSelectedIndex(int index)
		{
			if (selectedIndexes.Contains(index) || !Strategy.IsItemSelectable(index))
				return;

			if (Strategy.SelectedIndexes.Count < Strategy.MaxSelectableItems)
			{
				Strategy.AddSelectedIndex(index);
				// Re-read after every strategy change so the local list follows the strategy's
				// selection.
				selectedIndexes = Strategy.SelectedIndexes;
			}
			else
			{
				if (Strategy.DeselectOldest)
				{
					if (Strategy.SelectedIndexes.Count == 0)
						return;

					int oldest = Strategy.SelectedIndexes[0];
					Strategy.DeselectOldestSelection();
					selectedIndexes = Strategy.SelectedIndexes;
					itemDeselect?.Invoke(this, new ListViewItemEventArgs(oldest) { DisplayItem = DisplayItemAt(oldest) });
					Strategy.AddSelectedIndex(index);
					selectedIndexes = Strategy.SelectedIndexes;
				}
				else
				{
					return;
				}
			}

			itemSelect?.Invoke(this, new ListViewItemEventArgs(index) { DisplayItem = DisplayItemAt(index) });
			OnSelectedItemChanged();
		}

		/// <summary>
		/// Takes a position in the selection list, not an item index; callers pass the result of
		/// selectedIndexes.IndexOf.
		/// </summary>
		protected void DeselectItemAt(int index)
		{
			int itemIndex = selectedIndexes[index];
			Strategy.DeselectItemAt(index);
			selectedIndexes = Strategy.SelectedIndexes;
			itemDeselect?.Invoke(this, new ListViewItemEventArgs(itemIndex) { DisplayItem = DisplayItemAt(itemIndex) });
			OnSelectedItemChanged();
		}

		/// <summary>
		/// Unlike DeselectItemAt, this takes an item index.
		/// </summary>
		protected void SelectItemAt(int index)
		{
			AddSelectedIndex(index);
		}

		#endregion


		#region Specific Interaction Handler

		protected void UpdateSelectedItemByIndex(int index)
		{
			if (index < 0 || index >= holder.NumChildren)
				return;

			foreach (var t in holder.Children)
			{
				if (!(t is FdkItemRenderer))
					continue;

				var displayItem = t as FdkItemRenderer;
				if (displayItem.Index == index)
				{
					Strategy.SelectedItemByIndex = displayItem;
					break;
				}
			}
		}

		/// <summary>
		/// The item shown for an index, or null when it is not shown.
		/// </summary>
		protected DisplayObject DisplayItemAt(int index)
		{
			int childIndex = Strategy.ChildIndexByItemIndex(index);
			return childIndex >= 0 && childIndex < holder.NumChildren ? holder.GetChildAt(childIndex) : null;
		}

		/// <summary>
		/// The item of the list that holds the display object, or null.
		/// </summary>
		private DisplayObject DisplayItemOf(DisplayObject displayObject)
		{
			while (displayObject != null && displayObject.Parent != holder)
				displayObject = displayObject.Parent;
			return displayObject;
		}

		protected void UpdateItemDistance()
		{
			foreach (var t in holder.Children)
			{
				var displayItem = t as DisplayObject;
				if (ItemDistance != null)
					ItemDistance(displayItem, Strategy.GetDistanceOfItemToValue(displayItem));
			}
		}

		/// <summary>
		/// Starts only when no snap runs, so the listener is never added twice.
		/// </summary>
		protected void StartToNearest()
		{
			Ticker.Instance.Tick -= this.ToNearestHandler;
			Ticker.Instance.Tick += this.ToNearestHandler;
		}

		public void StopToNearest()
		{
			Ticker.Instance.Tick -= this.ToNearestHandler;
		}

		/// <summary>
		/// Runs on the next frame of the UI ticker: the items are brought back within the list's
		/// bounds from any elastic overshoot. startMove fires when an edge is newly reached, then
		/// the edge flags are recomputed and stopMove and indexChanged are raised, in that order.
		/// </summary>
		protected void ToNearestHandler(object sender, EventArgs e)
		{
			Strategy.ResistBounds();
			firstMainItemIndex = Strategy.FirstMainItemIndex;
			ChangeListValue();
			// On arrival the listener is removed so StartToNearest can start again.
			StopToNearest();
			if (!atBeginning && Strategy.IsValueAtBeginning())
			{
				atBeginning = true;
				atEnd = false;
				startMove?.Invoke(this, EventArgs.Empty);
			}

			if (!atEnd && Strategy.IsValueAtEnd())
			{
				atBeginning = false;
				atEnd = true;
				startMove?.Invoke(this, EventArgs.Empty);
			}

			atBeginning = Strategy.IsValueAtBeginning();
			atEnd = Strategy.IsValueAtEnd();
			stopMove?.Invoke(this, EventArgs.Empty);
			int itemIndexByValue = Strategy.ItemIndexByValue;
			int previousIndex = valueIndex;
			valueIndex = itemIndexByValue;
			indexChanged?.Invoke(this, new ListViewIndexEventArgs(itemIndexByValue, previousIndex));
		}

		/// <summary>
		/// The drift starts at the finger's last move times the throw multiplier.
		/// </summary>
		protected void StartThrowEffect()
		{
			if (!isThrowing)
			{
				isThrowing = true;
				throwVelocity = throwVelocity * Setting.ThrowMultiplier;
				// The initial velocity truncated to int, along the list's axis.
				totalThrow = (int)(Strategy.IsHorizontal() ? throwVelocity.X : throwVelocity.Y);
				throwCount = 0;
				Ticker.Instance.Tick += this.ThrowUpdateHandler;
			}
		}

		public void StopThrowEffect()
		{
			isThrowing = false;
			Ticker.Instance.Tick -= this.ThrowUpdateHandler;
		}

		/// <summary>
		/// Once a frame the items drift on, 10% slower each time; below half a pixel the drift
		/// ends and the list snaps back within its bounds.
		/// </summary>
		protected void ThrowUpdateHandler(object sender, EventArgs e)
		{
			throwVelocity = throwVelocity * 0.9f;
			if (System.Math.Abs(throwVelocity.X) < 0.5f && System.Math.Abs(throwVelocity.Y) < 0.5f)
			{
				StopThrowEffect();
				isMoving = false;
				StartToNearest();
				return;
			}

			MoveItemsBy(throwVelocity);
			Strategy.ResistBounds();
			ChangeListValue();
		}

		/// <summary>
		/// Skipped while an animation already runs. An item not shown is shown first, from its
		/// place at the front; then the items move until it stands where the main item stood.
		/// </summary>
		protected void StartAnimateToValue(int endIndex)
		{
			StopAnimateToValue();
			DisplayObject main = DisplayItemAt(firstMainItemIndex);
			if (main == null || DisplayItemAt(endIndex) == null)
			{
				DisplayList(endIndex);
				main = DisplayItemAt(firstMainItemIndex);
			}

			// Set before the listener so the first frame reads the new target.
			valueToIndex = endIndex;
			valueSlot = new Vector2(main.X, main.Y);
			Ticker.Instance.Tick += this.AnimateToValueHandler;
		}

		public void StopAnimateToValue()
		{
			Ticker.Instance.Tick -= this.AnimateToValueHandler;
		}

		/// <summary>
		/// Each frame the items go the value-to-value multiplier of the way left (half a pixel at
		/// least); once the target is there, or can go no further, the animation ends.
		/// </summary>
		protected void AnimateToValueHandler(object sender, EventArgs e)
		{
			DisplayObject target = DisplayItemAt(valueToIndex);
			Vector2 left = target == null ? Vector2.Zero : valueSlot - new Vector2(target.X, target.Y);
			if (target != null && (System.Math.Abs(left.X) >= 0.5f || System.Math.Abs(left.Y) >= 0.5f))
			{
				Vector2 step = left * Setting.ValueToValueMultiplier;
				step = new Vector2(System.Math.Abs(step.X) < 0.5f ? left.X : step.X, System.Math.Abs(step.Y) < 0.5f ? left.Y : step.Y);
				Vector2 before = new Vector2(target.X, target.Y);
				MoveItemsBy(step);
				target = DisplayItemAt(valueToIndex);
				if (target == null || before.X != target.X || before.Y != target.Y)
					return;
			}

			Strategy.ResistBounds();
			ChangeListValue();
			StopAnimateToValue();
			if (!atBeginning && Strategy.IsValueAtBeginning())
			{
				atBeginning = true;
				atEnd = false;
				startMove?.Invoke(this, EventArgs.Empty);
			}

			if (!atEnd && Strategy.IsValueAtEnd())
			{
				atBeginning = false;
				atEnd = true;
				startMove?.Invoke(this, EventArgs.Empty);
			}

			atBeginning = Strategy.IsValueAtBeginning();
			atEnd = Strategy.IsValueAtEnd();
			stopMove?.Invoke(this, EventArgs.Empty);

			int previousIndex = valueIndex;
			valueIndex = valueToIndex;
			indexChanged?.Invoke(this, new ListViewIndexEventArgs(valueToIndex, previousIndex));
		}

		/// <summary>
		/// Does nothing for an empty list. Rebuilds when forced; otherwise the items gone out of
		/// the view leave, at either end, and the items coming into it are made.
		/// </summary>
		protected void ChangeListValue(bool forceChange = false)
		{
			if (Strategy.ItemCount == 0)
				return;

			if (forceChange)
			{
				DisplayList(firstVisibleIndex);
				return;
			}

			while (holder.NumChildren > 1 && !IsInView(holder.GetChildAt(0)))
			{
				RemoveDisplayItem(0);
				firstVisibleIndex++;
				Strategy.FirstVisibleIndex = firstVisibleIndex;
			}
			while (holder.NumChildren > 1 && !IsInView(holder.GetChildAt(holder.NumChildren - 1)))
			{
				RemoveDisplayItem(holder.NumChildren - 1);
			}
			while (holder.NumChildren > 0 && IsInView(holder.GetChildAt(holder.NumChildren - 1)) && firstVisibleIndex + holder.NumChildren < itemCount)
			{
				if (!AddDisplayItem(firstVisibleIndex + holder.NumChildren, holder.NumChildren))
					break;
			}
			while (holder.NumChildren > 0 && IsInView(holder.GetChildAt(0)) && firstVisibleIndex > 0)
			{
				if (!AddDisplayItem(firstVisibleIndex - 1, 0))
					break;
				firstVisibleIndex--;
				Strategy.FirstVisibleIndex = firstVisibleIndex;
			}

			lastDisplayedIndex = firstVisibleIndex + holder.NumChildren - 1;
			firstVisibleIndex = Strategy.FirstVisibleIndex;
		}

		#endregion


		#region Specific Display Handler

		private void ShowOrHideBounds()
		{
			// Without a Stage the visibility is left unchanged; otherwise the debug mask flag or
			// ShowBounds makes the hitzone visible.
			if (hitzone != null)
				hitzone.Visible = this.Stage == null ? hitzone.Visible : this.Stage.DebugDisplayMask.HasFlag(DebugDisplayMask.ListBounds) || showBounds;
		}

		/// <summary>
		/// The view bounds clip holder's items.
		/// </summary>
		public void AddMask()
		{
			if (viewMask == null)
			{
				viewMask = new Sprite();
				viewMask.MouseEnabled = false;
				this.AddChild(viewMask);
			}
			viewMask.X = Setting.ViewBounds.X;
			viewMask.Y = Setting.ViewBounds.Y;
			viewMask.Width = Setting.ViewBounds.Width;
			viewMask.Height = Setting.ViewBounds.Height;
			holder.Mask = viewMask;
		}

		public void AddMask(Rectangle maskRect)
		{
			Strategy.ViewBounds = maskRect;
			AddMask();
		}

		/// <summary>
		/// The strategy shifts the items (within its elastic bounds); each child then reports its
		/// distance. startMove fires when an edge is first reached. The rebuild is deferred while
		/// dragging, moving or throwing; the items out of the view are hidden meanwhile.
		/// </summary>
		public virtual void MoveItemsBy(Vector2 deltaPos)
		{
			Strategy.Move(deltaPos, firstVisibleIndex, firstMainItemIndex, isDragging, out firstMainItemIndex);
			foreach (var t in holder.Children)
			{
				var displayObject = t as DisplayObject;
				ItemDistance?.Invoke(displayObject, Strategy.GetDistanceOfItemToValue(displayObject));
				if (!atBeginning && Strategy.IsValueAtBeginning())
				{
					atBeginning = true;
					atEnd = false;
					startMove?.Invoke(this, EventArgs.Empty);
				}

				if (!atEnd && Strategy.IsValueAtEnd())
				{
					atBeginning = false;
					atEnd = true;
					startMove?.Invoke(this, EventArgs.Empty);
				}
			}

			atBeginning = Strategy.IsValueAtBeginning();
			atEnd = Strategy.IsValueAtEnd();
			SetScreenClipping();
			if (!isDragging && !isMoving && !isThrowing)
				ChangeListValue();
		}

		/// <summary>
		/// Shows only the items with some of their area within the view bounds.
		/// </summary>
		private void SetScreenClipping()
		{
			foreach (var t in holder.Children)
				t.Visible = IsInView(t);
		}


		/// <summary>
		/// Whether the item has some of its area within the view bounds.
		/// </summary>
		private bool IsInView(DisplayObject item)
		{
			Rectangle view = Setting.ViewBounds;
			return item.X < view.X + view.Width && item.X + item.Width > view.X && item.Y < view.Y + view.Height && item.Y + item.Height > view.Y;
		}

		/// <summary>
		/// Makes the item of an index (by CreateItemFunction, else a new item of its type) and
		/// places it at a child index of holder, at the back or the front. An item out of the view
		/// goes back to the pool unseen, unless it is the only one; a shown one is told its Index,
		/// shows whether it is selected, and itemCreated then itemData are raised.
		/// </summary>
		private bool AddDisplayItem(int index, int childIndex)
		{
			Type itemType = getItemTypeFunction != null ? getItemTypeFunction(index) : Setting.ItemType;
			// A null item type leaves this slot without an item.
			if (itemType == null && CreateItemFunction == null)
				return false;
			DisplayObject item = CreateItemFunction != null ? CreateItemFunction(index, itemType) : (DisplayObject)Activator.CreateInstance(itemType);

			holder.AddChildAt(item, childIndex);
			if (childIndex == 0)
				Strategy.PlaceItemFront(item, index);
			else
				Strategy.PlaceItemBack(item, index);

			if (!IsInView(item) && holder.NumChildren > 1)
			{
				holder.RemoveChild(item);
				pool.FreeObject(item);
				return false;
			}

			item.GetType().GetField("Index")?.SetValue(item, index);
			item.Visible = true;
			FdkItemRenderer renderer = item as FdkItemRenderer;
			if (renderer != null)
				renderer.Selected = selectedIndexes.Contains(index);
			itemCreated?.Invoke(this, new ListViewItemEventArgs(index) { DisplayItem = item });
			itemData?.Invoke(this, new ListViewItemEventArgs(index) { DisplayItem = item });
			return IsInView(item);
		}

		/// <summary>
		/// Passing 0 means "use the current first visible index" (the first item before any list
		/// was shown), so item 0 cannot be requested explicitly; any other value becomes the new
		/// first visible index. The items shown go, and the items from there are made while they
		/// come into the view; the strategy then brings them within the list's bounds.
		/// </summary>
		public void DisplayList(int dataIndex = 0)
		{
			if (holder == null)
				return;
			while (holder.NumChildren > 0)
				RemoveDisplayItem(holder.NumChildren - 1);

			if (dataIndex == 0)
				dataIndex = (firstVisibleIndex = Strategy.FirstVisibleIndex);
			else
				Strategy.FirstVisibleIndex = dataIndex;

			if (dataIndex < 0)
				return;

			firstVisibleIndex = dataIndex;
			firstMainItemIndex = dataIndex;
			for (int index = dataIndex; index < itemCount; index++)
			{
				if (Strategy.OutOfBounds(index))
					continue;

				if (!AddDisplayItem(index, holder.NumChildren))
					break;
			}

			Strategy.UpdateBounds();
			Strategy.Move(Vector2.Zero, firstVisibleIndex, firstMainItemIndex, false, out firstMainItemIndex);
			ChangeListValue();
			atBeginning = Strategy.IsValueAtBeginning();
			atEnd = Strategy.IsValueAtEnd();
		}

		/// <summary>
		/// Stops any running motion and resyncs valueIndex first. The list then moves back
		/// IndexIncrements from the last valid index at or before the main one. It moves only if
		/// the result is in bounds and not before the first valid index.
		/// </summary>
		public void Previous()
		{
			if (isThrowing || isMoving)
			{
				StopToNearest();
				StopThrowEffect();
				StopAnimateToValue();
				ChangeListValue();
				valueIndex = Strategy.ItemIndexByValue;
			}

			var minIndex = Strategy.FirstValidIndex(Strategy.FirstItemIndex, 1);
			var maxIndex = Strategy.LastValidIndex(valueIndex, -1);
			var index = Strategy.NextIndex(maxIndex, -Strategy.IndexIncrement);
			if (!Strategy.OutOfBounds(index) && index >= minIndex)
			{
				valueIndex = maxIndex;
				StartAnimateToValue(index);
			}
		}

		/// <summary>
		/// Mirror of Previous: moves forward IndexIncrements, only if the result is in bounds and
		/// not past the last valid index.
		/// </summary>
		public void Next()
		{
			if (isThrowing || isMoving)
			{
				StopToNearest();
				StopThrowEffect();
				StopAnimateToValue();
				ChangeListValue();
				valueIndex = Strategy.ItemIndexByValue;
			}

			var maxIndex = Strategy.LastValidIndex(Strategy.LastItemIndex, -1);
			var minIndex = Strategy.FirstValidIndex(valueIndex, 1);
			var index = Strategy.NextIndex(minIndex, Strategy.IndexIncrement);
			if (!Strategy.OutOfBounds(index) && index <= maxIndex)
			{
				valueIndex = minIndex;
				StartAnimateToValue(index);
			}
		}

		#endregion
	}
}
