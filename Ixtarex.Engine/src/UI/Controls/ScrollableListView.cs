/*
 * Presents a scrolling list, linear or grid, whose display items live in a masked holder sprite,
 * while an IListStrategy owns the value, bounds, index mapping and selection bookkeeping. Touch
 * handlers shift the items by each finger move through MoveItemsBy. On release a per-frame throw
 * runs and then hands off to an animation toward a target index; the to-nearest animation settles
 * the same way, and each raises startMove, stopMove and indexChanged. DisplayList creates items
 * through CreateItemFunction, reuses or replaces the child in each visible slot, and positions
 * each item relative to child 0 or to its grid neighbour. Selection changes go to the strategy
 * first, selectedIndexes is then reassigned from Strategy.SelectedIndexes, and UpdateItems pushes
 * the state to every child. Strategy, holder and pool exist only after a constructor with
 * arguments has run Init, so the bounds, count and selection setters need one of those
 * constructors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Utils;

namespace Ixtarex.Engine.UI.Controls
{
	using Math = System.Math;

	/// <summary>
	/// Every child of holder is treated as a ListItem: UpdateItems and DisplayList cast children
	/// directly, so holder must hold nothing else. Running animations are tracked by names stored
	/// on the strategy (ToNearestName, ThrowName, AnimationName), and a null or default name means
	/// that animation is not running.
	/// </summary>
	[FastAccess]
	public class ScrollableListView : ContainerControl, IList
	{
		#region Delegates

		/// <summary>
		/// DisplayList calls this with the item index and one CreateItemCallbackArgs holding the
		/// data and the item type, and casts the result to ListItem.
		/// </summary>
		public delegate DisplayObject CreateItemDelegate(int itemIndex, params object[] args);

		/// <summary>
		/// Init subscribes a handler that returns Setting.ItemType. Invoking a multicast delegate
		/// returns the last handler's result, so a handler added later through GetItemTypeFunction
		/// decides the type. A null result makes DisplayList skip creating that item.
		/// </summary>
		public delegate Type GetItemTypeDelegate(int itemIndex);

		/// <summary>
		/// Raised when the to-nearest or animate-to-value animation settles, with the child index,
		/// the item index, the selection and whether a drag or move is still active.
		/// </summary>
		public delegate void IndexChangeDelegate(object sender, ListViewIndexEventArgs e);

		/// <summary>
		/// Receives each child and its distance to the strategy's value whenever MoveItemsBy or
		/// UpdateItemDistance runs.
		/// </summary>
		public delegate void ItemDistanceDelegate(DisplayObject displayItem, float distance);

		public delegate void StartDragDelegate(object sender, EventArgs e);

		/// <summary>
		/// Despite the name, startMove is raised when the value first reaches the beginning or the
		/// end, not when scrolling begins.
		/// </summary>
		public delegate void StartMoveDelegate(object sender, EventArgs e);

		/// <summary>
		/// stopDrag is raised only from a release that ended no move and was not already consumed.
		/// </summary>
		public delegate void StopDragDelegate(object sender, EventArgs e);

		/// <summary>
		/// stopMove is raised when the to-nearest or animate-to-value animation arrives.
		/// </summary>
		public delegate void StopMoveDelegate(object sender, EventArgs e);

		#endregion


		#region Fields

		/// <summary>
		/// Marks an index field as unset; DisplayList treats firstMainItemIndex at this value as a
		/// first build.
		/// </summary>
		public static readonly int INVALID_INDEX = -1;

		/// <summary>
		/// Cached edge states, refreshed from the strategy after moves, bounds changes and
		/// animations. Comparing against them makes startMove fire once per arrival at an edge
		/// rather than on every frame spent there.
		/// </summary>
		protected bool atBeginning;
		protected bool atEnd;
		/// <summary>
		/// Set through IsLocked. While true, a new touch leaves running animations alone and only
		/// clears isMoving.
		/// </summary>
		protected bool captureInputs;
		/// <summary>
		/// Must be set before DisplayList needs a new item, because it is called without a null
		/// check.
		/// </summary>
		public ScrollableListView.CreateItemDelegate CreateItemFunction;
		private EventHandler itemCountSet;
		private EventHandler selectedItemChanged;
		private int lastDisplayedIndex = INVALID_INDEX;
		private bool isInitialized;
		private bool isListBuilt;
		/// <summary>
		/// True from touch begin to touch end; finger moves outside that span are ignored.
		/// </summary>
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
		/// <summary>
		/// isDragging is a touch held without moving, isMoving a touch that has moved and stays set
		/// through the throw, and isThrowing the drift after release. MoveItemsBy defers rebuilding
		/// while any of them is set.
		/// </summary>
		protected bool isDragging;
		protected bool isMoving;
		protected bool isThrowing;
		/// <summary>
		/// Selected item indexes in selection order, oldest first. After each strategy change it is
		/// reassigned from Strategy.SelectedIndexes.
		/// </summary>
		protected List<int> selectedIndexes = new List<Int32>();
		/// <summary>
		/// holder carries only the display items and the mask. hitzone is added before it, so it
		/// lies beneath the items.
		/// </summary>
		protected Sprite holder;
		protected Sprite hitzone;
		/// <summary>
		/// The strategy's first main item index as last seen here. DisplayList compares it with the
		/// strategy's current one to decide on a second build, and Strategy.Move writes it back.
		/// </summary>
		protected int firstMainItemIndex = INVALID_INDEX;
		/// <summary>
		/// First visible data index at the last build; ChangeListValue rebuilds when the visible
		/// range starts before it.
		/// </summary>
		protected int firstVisibleIndex = INVALID_INDEX;
		protected int itemCount;
		protected ObjectsPool<DisplayObject> pool;
		public bool PreventsTouchEndPropagation;
		/// <summary>
		/// totalThrow is the throw's starting velocity truncated to an int. throwCount lets the
		/// index-mode hand-off in ThrowUpdateHandler happen only once per throw.
		/// </summary>
		protected int throwCount;
		protected int totalThrow;
		protected IListStrategy Strategy;
		protected bool showBounds;
		/// <summary>
		/// valueIndex is the item index under the current value; valueToIndex is the item that the
		/// animations and the throw aim at.
		/// </summary>
		protected int valueIndex;
		protected int valueToIndex;
		/// <summary>
		/// Where the finger was at its last move, and how far it went then (the drift's start
		/// speed).
		/// </summary>
		private Vector2 lastTouch;
		private Vector2 throwVelocity;

		#endregion


		#region Properties

		/// <summary>
		/// OnItemCountSet rebuilds only when the strategy's count differs from the cached one, so
		/// setting the same count again raises nothing.
		/// </summary>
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

		/// <summary>
		/// The getter returns the live list. The setter adds the given indexes to the selection and
		/// removes none.
		/// </summary>
		public List<int> SelectedIndexes
		{
			get => selectedIndexes;
			set => SetSelectedIndexes(value);
		}

		/// <summary>
		/// Adds this index to the current selection; nothing already selected is dropped.
		/// </summary>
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

		/// <summary>
		/// A value of 0 does not force item 0, because DisplayList takes 0 to mean the strategy's
		/// own first visible index.
		/// </summary>
		public int DataIndex
		{
			set => DisplayList(value);
		}

		public int Value
		{
			set => DataIndex = value;
		}

		/// <summary>
		/// Order matters: the strategy gets the bounds first, so the mask drawn from
		/// Strategy.ViewBounds and the forced redisplay both use the new rectangle before the edge
		/// flags are read back.
		/// </summary>
		public Rectangle ListBounds
		{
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

		/// <summary>
		/// The hitzone shows when this is set or when the stage's debug mask includes ListBounds.
		/// </summary>
		public bool ShowBounds
		{
			set
			{
				showBounds = value;
				ShowOrHideBounds();
			}
		}

		/// <summary>
		/// Whether a drag of the finger scrolls the items (it does until set otherwise).
		/// </summary>
		public bool IsScrollEnabled
		{
			set => isScrollEnabled = value;
		}

		private bool isScrollEnabled = true;

		/// <summary>
		/// Sets input capture and the strategy's lock together from one value.
		/// </summary>
		public bool IsLocked
		{
			set
			{
				captureInputs = value;
				Strategy.IsLocked = captureInputs;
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

		/// <summary>
		/// The assigned value is ignored. Any assignment copies every field of Setting into the
		/// strategy, rebuilds the list and redraws the mask; before a strategy exists it does
		/// nothing.
		/// </summary>
		[Category("Settings")]
		public bool RefreshSetting
		{
			set
			{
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
					Strategy.StrategyType = Setting.Strategy.StrategyType;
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

		/// <summary>
		/// Builds a ListStrategy from the arguments and a ListSettings with the same values, taking
		/// the item type back from the strategy.
		/// </summary>
		public ScrollableListView(ListStrategies strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1.0f, int indexIncrement = 1, float rowSpacing = 0.0f, float columnSpacing = 0.0f, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20.0f)
		{
			Strategy = new ListStrategy(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, rowSpacing, columnSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance);
			Setting = new ListSettings(Strategy.ItemType, strategy, listBounds, viewBounds, itemScale, indexIncrement, rowSpacing, columnSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance);
			Init();
		}

		/// <summary>
		/// Keeps the given strategy as it is; itemType and the remaining arguments go only into
		/// Setting, which Init then hands to the strategy.
		/// </summary>
		public ScrollableListView(IListStrategy strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1.0f, int indexIncrement = 1, float rowSpacing = 0.0f, float columnSpacing = 0.0f, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20.0f)
		{
			Strategy = strategy;
			Setting = new ListSettings(itemType, strategy.StrategyType, listBounds, viewBounds, itemScale, indexIncrement, rowSpacing, columnSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance);
			Init();
		}

		/// <summary>
		/// Chains to whichever constructor matches the type of setting.Strategy, passing every
		/// setting field.
		/// </summary>
		public ScrollableListView(ListSettings setting) : this(setting.Strategy, setting.ItemType, setting.ListBounds, setting.ViewBounds, setting.ItemScale, setting.IndexIncrements, setting.RowSpacing, setting.ColumnSpacing, setting.Looped, setting.ToNearestMultiplier, setting.ValueToValueMultiplier, setting.ThrowMultiplier, setting.ElasticBoundsDistance)
		{ }

		/// <summary>
		/// Init is not called here, so no touch or stage handlers are registered.
		/// </summary>
		public ScrollableListView()
		{
			// Designer requirement
		}

		/// <summary>
		/// All items live in holder, which AddMask later masks; the pool is created with 20.
		/// The hitzone under it shows the list bounds. The list takes the touches on its area and
		/// those of its items.
		/// </summary>
		protected virtual void Init()
		{
			// Sizing the hitzone and the first build wait for the stage, because
			// AddedToStageHandler reads the stage's scale mode.
			WasAddedToStage += AddedToStageHandler;
			WasRemovedFromStage += RemovedFromStageHandler;
			pool = new ObjectsPool<DisplayObject>(20);

			hitzone = new Sprite();
			this.AddChild(hitzone);
			holder = new Sprite();
			this.AddChild(holder);
			Strategy.SetItemsHolder(holder);
			Strategy.SetListSetting(Setting);
			// The items are of the setting's item type unless a handler tells another.
			GetItemTypeFunction += itemIndex => Setting.ItemType;

			MouseEnabled = true;
			// Touch begin, move and end drive all scrolling; the three handlers share isCapturing,
			// isMoving and lastTouch.
			TouchBegin += TouchBeginHandler;
			TouchMove += TouchMoveHandler;
			TouchEnd += TouchEndHandler;
		}

		/// <summary>
		/// The hitzone covers the list bounds, and grows to at least 800 by 600 scaled by scale
		/// over the minimum stage scale. For example, scaleX 1 with MinScaleX 0.5 gives a width of
		/// at least 1600.
		/// </summary>
		private void AddedToStageHandler(object sender, EventArgs e)
		{
			// Nothing is done once the hitzone has been disposed.
			if (!hitzone.IsDisposed)
			{
				hitzone.X = Setting.ListBounds.X;
				hitzone.Y = Setting.ListBounds.Y;
				hitzone.Width = Setting.ListBounds.Width;
				hitzone.Height = Setting.ListBounds.Height;
				hitzone.Width = Math.Max(hitzone.Width, 800.0f * ScaleX * (1.0f / this.Stage.ScaleMode.MinScaleX));
				hitzone.Height = Math.Max(hitzone.Height, 600.0f * ScaleY * (1.0f / this.Stage.ScaleMode.MinScaleY));
				// The mask, the first build and the edge flags follow the hitzone sizing, in that
				// order, each time the list is added to the stage.
				ShowOrHideBounds();
				AddMask();
				DisplayList();
				ChangeListValue();
				atBeginning = Strategy.IsValueAtBeginning();
				atEnd = Strategy.IsValueAtEnd();
			}
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The flags are cleared first so the stops below run on a settled state; ChangeListValue
		/// then redisplays wherever the value was left.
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
			// An unlocked list stops any throw or animation on touch, so a finger catches a
			// drifting list.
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
			// Seeding lastTouch makes the first move's delta start from the touch point.
			lastTouch = e.LocationInStage;
			isCapturing = true;

			// Decides drag versus move after 25 scheduler units: if a move began by then the touch
			// is a move, and startDrag is raised only for a drag. (The units are milliseconds of
			// the UI's delayed call.)
			Ixtarex.Engine.UI.Animation.Tween.DelayedCall(0.025f, p =>
			{
				// isMoving is read when the delayed call runs, so a move that arrives first turns
				// the touch into a move and no startDrag is raised.
				isDragging = !isMoving;
				if (isDragging && startDrag != null)
				{
					StartDragDelegate handler = startDrag;
					if (handler != null)
						handler(this, EventArgs.Empty);
				}
			});
		}

		/// <summary>
		/// A move of the finger makes the touch a move: the items go along by as much (the items
		/// shown change once the finger leaves the list), and the strategy's drag (a touch held in
		/// place) ends.
		/// </summary>
		private void TouchMoveHandler(object sender, Flash.Display.TouchEventArgs e)
		{
			if (!isCapturing || !isScrollEnabled)
				return;

			// The velocity is the distance of this one move event, not a rate over time. Example:
			// lastTouch (100, 200) and a new location (112, 197) give (12, -3), so the items move
			// 12 right and 3 up.
			throwVelocity = e.LocationInStage - lastTouch;
			lastTouch = e.LocationInStage;
			isMoving = true;
			MoveItemsBy(throwVelocity);

			// isMoving was just set, so this clears isDragging for the rest of the touch.
			isDragging = !isMoving;

			if (isMoving)
			{
				Strategy.StopDrag();
			}
		}

		/// <summary>
		/// Re-targets a touch over one of this list's descendants to the list itself and starts a
		/// touch as if it began on the list; a clone is changed, so the original event is left as
		/// it was.
		/// </summary>
		private void CaptureTouchOverHandler(object sender, Flash.Display.TouchEventArgs touchEvent)
		{
			if (this.Contains(touchEvent.TouchOver.Displayable))
			{
				Flash.Display.TouchEventArgs touchEventArgs = (Flash.Display.TouchEventArgs)touchEvent.Clone();
				touchEventArgs.Target = this;
				touchEventArgs.TouchOver = this;
				TouchBeginHandler(this, touchEventArgs);
			}
		}

		/// <summary>
		/// Stops a touch end over this list's content from propagating, but only when
		/// PreventsTouchEndPropagation is set.
		/// </summary>
		private void CaptureTouchEndHandler(object sender, Flash.Display.TouchEventArgs e)
		{
			if (this.Contains(e.TouchOver.Displayable) && PreventsTouchEndPropagation)
			{
				e.StopPropagation();
			}
		}

		/// <summary>
		/// While moving, the end is consumed so items get no tap. Otherwise, unless propagation was
		/// already stopped, a touch on a ListItem counts as a tap and any other touch ends the
		/// strategy drag; stopDrag fires only on this path.
		/// After a move the list drifts on; the item the touch is over is the one tapped, and
		/// the list keeps the end from its parents when it prevents its propagation.
		/// </summary>
		private void TouchEndHandler(object sender, Flash.Display.TouchEventArgs e)
		{
			// isMoving is not cleared here: the throw started below keeps it, and StopThrowEffect
			// clears it when the throw ends.
			isDragging = false;
			isCapturing = false;
			if (isMoving)
			{
				e.StopPropagation();
				Strategy.StopDrag();
				StartThrowEffect();
			}
			else
			{
				if (!e.Consumed)
				{
					if (!(e.TouchOver is ListItem))
					{
						Strategy.StopDrag();
					}
					else
					{
						// OnItemTap gets the touched object as sender and still requires e.Target
						// to be a ListItem.
						OnItemTap(e.TouchOver, e);
					}

					if (stopDrag != null)
					{
						StopDragDelegate handler = stopDrag;
						if (handler != null)
							handler(this, EventArgs.Empty);
					}
				}
				if (PreventsTouchEndPropagation)
					e.StopPropagation();
			}
		}

		private void ControllerResetHandler(object sender, EventArgs e)
		{
			ClearInteractions();
		}

		/// <summary>
		/// The items are shown again from the first one shown, or the last one when fewer are left.
		/// </summary>
		protected void OnItemCountSet()
		{
			if (itemCount != Strategy.ItemCount)
			{
				itemCount = Strategy.ItemCount;
				UpdateItems();
				// Clamps the restart index into the new range. Example: firstVisibleIndex 12 and a
				// new count of 5 give min(12, 4) = 4, so DisplayList(4). A count of 0 gives max(0,
				// -1) = 0, which DisplayList reads as the strategy's own first visible index.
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
		/// One pass over the children both pushes selection state and finds the selectable
		/// in-bounds child nearest the value by absolute Distance. A tie keeps the earlier child
		/// because the test is strictly less. Example: distances -30, 12 and -12 choose the child
		/// at 12. With no selectable child, the strategy gets index 0 and a null item.
		/// </summary>
		protected virtual void UpdateItems()
		{
			float smallestDist = Single.NaN;
			int closestSelectableIndex = 0;
			ListItem closestSelectableDisplayItem = null;
			for (int i = 0; i < holder.NumChildren; i++)
			{
				ListItem displayItem = (ListItem)holder.GetChildAt(i);
				int itemIndex = displayItem.Index;
				if (Strategy.OutOfBounds(itemIndex))
					continue;

				if (Strategy.IsItemSelectable(itemIndex) && (Single.IsNaN(smallestDist) || Math.Abs(displayItem.Distance) < smallestDist))
				{
					smallestDist = Math.Abs(displayItem.Distance);
					closestSelectableIndex = itemIndex;
					closestSelectableDisplayItem = displayItem;
				}

				int selectedIndex = selectedIndexes.IndexOf(itemIndex);
				// SetSelection gets the item's position in the selection, or -1 when it is
				// unselected; orderChanged compares that position with the item index.
				displayItem.SetSelection(Strategy.IsItemSelectable(itemIndex) && selectedIndex > -1, selectedIndex, orderChanged: itemIndex != selectedIndex);
			}

			Strategy.SelectedIndexByItemIndex = closestSelectableIndex;
			Strategy.SelectedItemByIndex = closestSelectableDisplayItem;
		}

		protected virtual void RemoveDisplayItem(int index)
		{
			// Child indexes out of range are ignored, so callers may pass a -1 from
			// ChildIndexByItemIndex.
			if (index < 0 || index >= holder.NumChildren)
				return;

			// A child that is not a ListItem is removed from holder but is not deselected,
			// reported or disposed.
			var item = holder.RemoveChildAt(index) as ListItem;
			if (item != null)
			{
				int itemIndex = Strategy.ItemIndexByChildIndex(index);
				var selIndex = selectedIndexes.IndexOf(itemIndex);
				if (selIndex >= 0)
				{
					DeselectItemAt(selIndex);
				}

				// set to null to allow garbage collection
				item.Skin.ItemData = null;
				item.ItemData = null;
				// itemDisposed is raised before disposal. An exception from disposal is swallowed,
				// so the removal still completes.
				itemDisposed?.Invoke(this, new ItemDisposedEventArgs(index, itemIndex, item));
				try
				{
					DisposeAble.Dispose(item);
				}
				catch (Exception ex)
				{ }
			}
		}

		/// <summary>
		/// A tap on an item selects it, or deselects it when it was selected and the list
		/// deselects on such a tap.
		/// </summary>
		protected virtual void OnItemTap(object sender, Flash.Display.TouchEventArgs touchEvent)
		{
			if (!(touchEvent.Target is ListItem))
				return;

			var index = ((ListItem)touchEvent.Target).Index;

			if (!Strategy.IsItemSelectable(index))
				return;

			// Outside a nested scroller, only items within the strategy's main range react to
			// taps.
			if (!(this is INestedScroller) && (index < Strategy.FirstMainItemIndex || index > Strategy.LastMainItemIndex))
				return;

			int selectIndex = selectedIndexes.IndexOf(index);

			// Tapping a selected item deselects it only when DeselectWhenSelected is set;
			// otherwise the item stays selected and itemTap is still raised.
			if (selectIndex > -1)
			{
				if (Strategy.DeselectWhenSelected)
					DeselectItemAt(selectIndex);
			}
			else
			{
				SelectItemAt(index);
			}

			// itemTap fires after the selection change in both cases, but not when one of the
			// early returns above rejected the tap.
			itemTap?.Invoke(this, new FocusEventArgs(Stage, FocusEventType.Focus, sender as DisplayObject, float.NaN, touchEvent.InputInfo));
		}

		/// <summary>
		/// Raises itemHold with the touched object; the selection is not changed.
		/// </summary>
		protected void OnItemHold(object sender, Flash.Display.TouchEventArgs touchEvent)
		{
			itemHold?.Invoke(this, new FocusEventArgs(Stage, FocusEventType.Focus, sender as DisplayObject, float.NaN));
		}

		/// <summary>
		/// Indexes are added one by one, so duplicates and unselectable ones drop out; one
		/// UpdateItems then refreshes the children.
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
		/// added. When the selection is empty and the item's data holds a nested scroller, that
		/// scroller's selection is adopted first. At the limit the index is added only if
		/// DeselectOldest is set, by first dropping the oldest selection; otherwise it is ignored.
		/// (The item is the one shown for the index; itemDeselect is raised for the oldest dropped.)
		/// </summary>
		protected void AddSelectedIndex(int index)
		{
			// The item is fetched only for the nested-scroller check below.
			var item = Strategy.GetItemByIndex(index);
			if (selectedIndexes.Contains(index) || !Strategy.IsItemSelectable(index))
				return;

			// Example: MaxSelectableItems 3, selection [2, 5, 7] and DeselectOldest set: 2 is
			// dropped with itemDeselect, the new index is appended, and itemSelect follows. With a
			// limit of 0 and an empty selection, nothing can be selected.
			if (Strategy.SelectedIndexes.Count < Strategy.MaxSelectableItems)
			{
				if (Strategy.SelectedIndexes.Count == 0 && item.DataItem is INestedScrollerData)
				{
					var nestedScrollerData = item.DataItem as INestedScrollerData;
					// The nested scroller's indexes are added first under the same rules, so they
					// come before this index in the selection; the nested selection is then
					// emptied.
					SetSelectedIndexes(nestedScrollerData.NestedScroller.SelectedIndexes);
					nestedScrollerData.NestedScroller.SelectedIndexes.Clear();
				}

				Strategy.AddSelectedIndex(index);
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
			// OnSelectedItemChanged refreshes every child before selectedItemChanged is raised.
			OnSelectedItemChanged();
		}

		/// <summary>
		/// index is a position in the selection, not an item index. Example: selection [4, 9] and
		/// DeselectItemAt(1) deselect item 9. The item index is read before the strategy removes
		/// it.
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
		/// Takes an item index, unlike DeselectItemAt, which takes a selection position.
		/// </summary>
		protected void SelectItemAt(int index)
		{
			AddSelectedIndex(index);
		}

		#endregion


		#region Specific Interaction Handler

		/// <summary>
		/// The first ListItem child whose Index matches becomes the strategy's selected item; with
		/// no match, the previous one is kept.
		/// </summary>
		protected void UpdateSelectedItemByIndex(int index)
		{
			if (Strategy.OutOfBounds(index))
				return;

			foreach (var t in holder.Children)
			{
				if (!(t is ListItem))
					continue;

				var displayItem = t as ListItem;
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
		/// Unlike MoveItemsBy, this reports distances without storing them on ListItem.Distance.
		/// </summary>
		protected void UpdateItemDistance()
		{
			foreach (var t in holder.Children)
			{
				var displayItem = t;
				if (ItemDistance != null)
					ItemDistance(displayItem, Strategy.GetDistanceOfItemToValue(displayItem));
			}
		}

		protected void StartToNearest()
		{
			// The stored name doubles as the running flag, so a second call while the animation
			// runs registers nothing until StopToNearest or arrival clears it.
			if (Strategy.ToNearestName == default)
			{
				this.SetAnimationListener(ListEventNames.ToNearest, this.ToNearestHandler);
				Strategy.ToNearestName = ListEventNames.ToNearest;
			}
		}

		public void StopToNearest()
		{
			this.StopAnimation(Strategy.ToNearestName);
			Strategy.ToNearestName = null;
		}

		/// <summary>
		/// Each frame moves the value toward the spring's value, whose X was just set to
		/// ToNearestValue, by DefaultDamping of the remaining gap and never by less than 0.5.
		/// Example with a damping of 0.2: value 60 and target 100 give a step of max(8, 0.5) = 8,
		/// so 68; with a gap of 1 the step is 0.5.
		/// </summary>
		protected void ToNearestHandler(object sender, EventArgs e)
		{
			Strategy.ValueSpring.X = Strategy.ToNearestValue;
			valueIndex = Strategy.ItemIndexByValue;
			var value = Strategy.ValueSpring.Value;
			int direction = Math.Sign(value.X - Strategy.Value.X);
			if (MathUtils.AlmostDifferent(direction, 0.0f))
				Strategy.Value.X += Math.Max(Math.Abs(value.X - Strategy.Value.X) * Strategy.DefaultDamping, 0.5f) * direction;

			Strategy.ResistBounds();
			firstMainItemIndex = Strategy.FirstMainItemIndex;
			ChangeListValue();
			// Arrival is judged against ToNearestValue. The listener is then removed, and the edge
			// flags, stopMove and indexChanged follow.
			if (MathUtils.AlmostEqual(Strategy.Value.X, Strategy.ToNearestValue))
			{
				this.RemoveAnimationListener(ListEventNames.ToNearest);
				Strategy.ToNearestName = null;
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

				// A nested scroller that ended with no visible index rebuilds, and its
				// ToNearestMultiplier goes back to 0.1, the constructor default.
				if (this is INestedScroller && Strategy.FirstVisibleIndex == -1)
				{
					DisplayList();
					ChangeListValue();
					Strategy.ToNearestMultiplier = 0.1f;
				}

				atBeginning = Strategy.IsValueAtBeginning();
				atEnd = Strategy.IsValueAtEnd();
				stopMove?.Invoke(this, EventArgs.Empty);
				int itemIndexByValue = Strategy.ItemIndexByValue;
				// In Value snap mode, the reported index is the strategy's selected index instead
				// of the one under the value.
				if (Strategy.SnapType == SnapType.Value)
					itemIndexByValue = Strategy.SelectedIndex;

				var index = Strategy.ChildIndexByItemIndex(itemIndexByValue);
				indexChanged?.Invoke(this, new ListViewIndexEventArgs(index, itemIndexByValue, selectedIndexes, isDragging || isMoving));
			}
		}

		/// <summary>
		/// The value's throw starts at the finger's last move (the value goes against the items).
		/// </summary>
		protected void StartThrowEffect()
		{
			if (Strategy.ThrowName == null)
			{
				isThrowing = true;
				// The value runs opposite to the finger, on the list's axis. Example: a last move
				// of (12, -3) on a horizontal list gives a velocity of -12. totalThrow truncates,
				// so -12.7 would give -12.
				Strategy.ValueSpring.Velocity.X = -(Strategy.IsHorizontal() ? throwVelocity.X : throwVelocity.Y);
				totalThrow = (int)Strategy.ValueSpring.Velocity.X;
				throwCount = 0;
				this.SetAnimationListener(ListEventNames.Throw, this.ThrowUpdateHandler);
				Strategy.ThrowName = ListEventNames.Throw;
			}
		}

		/// <summary>
		/// The list no longer moves by the throw (nor by the finger that threw it).
		/// </summary>
		public void StopThrowEffect()
		{
			// isMoving is cleared only when a throw was running, so calling this during a finger
			// move leaves the move in place.
			if (isThrowing)
				isMoving = false;
			isThrowing = false;
			this.StopAnimation(Strategy.ThrowName);
			Strategy.ThrowName = null;
		}

		/// <summary>
		/// Once a frame the value goes on by the strategy's throw; where it comes to rest (or, by
		/// the strategy's mode, on the target) the throw hands over to an animation to the item
		/// there. Stop halts the clip; the throw's own animation is stopped beside it.
		/// </summary>
		protected void ThrowUpdateHandler(object sender, EventArgs e)
		{
			Strategy.SetNextValue(false, false);
			valueIndex = Strategy.ItemIndexByValue;
			// A value more than 50 from SelectedValue jumps to it, rounded. Example: SelectedValue
			// 300.4 and value 240 differ by 60.4, so the value becomes 300.
			if (Math.Abs(Strategy.SelectedValue - Strategy.Value.X) > 50.0f)
				Strategy.Value.X = (float)Math.Round(Strategy.SelectedValue);

			// In Index mode, the && chain increments throwCount only on frames where the value has
			// left the target index, so the hand-off happens on the first such frame. Looped lists
			// also need the target within totalThrow.
			if (Strategy.ThrowCalculatesTo == ThrowCalculatesTo.Index && valueIndex != valueToIndex && ++throwCount == 1 && (!Strategy.Looped || Strategy.GetIndexDistanceToValue(valueToIndex) <= totalThrow))
			{
				StopThrowEffect();
				Stop();
				StartAnimateToValue(valueToIndex);
			}

			if (Strategy.ThrowCalculatesTo == ThrowCalculatesTo.ItemFromRight)
			{
				bool reachedEnd = !Strategy.Looped && Strategy.IsValueAtEnd();
				bool reachedBeginning = !Strategy.Looped && Strategy.IsValueAtBeginning();
				if (!reachedEnd && !reachedBeginning && valueIndex != valueToIndex)
				{
					float distanceToSelected = Strategy.SelectedValue - Strategy.Value.X;
					// In the direction of travel, a SelectedValue within 150 ahead snaps the value
					// onto it. Example: positive velocity, SelectedValue 1000 and value 880 give
					// 120, which is within 150.
					if (Math.Sign(Strategy.ValueSpring.Velocity.X) > 0 && distanceToSelected <= 150.0f || Math.Sign(Strategy.ValueSpring.Velocity.X) < 0 && distanceToSelected >= -150.0f)
					{
						Strategy.Value.X = (float)Math.Round(Strategy.SelectedValue);
						var indexIncrement = Strategy.IndexIncrement;
						// The throw ends early when the next step in IndexIncrement's direction
						// would leave the list or land on the target.
						var index = Strategy.NextIndex(valueIndex, ListUtils.ComposeSign(indexIncrement));
						if (Strategy.OutOfBounds(index) || index == valueToIndex)
						{
							StopThrowEffect();
							Stop();
							StartAnimateToValue(valueToIndex);
						}
					}
				}
			}

			// Bounds resistance and the redisplay run every frame, whatever the mode.
			Strategy.ResistBounds();
			ChangeListValue();
			// On reaching SelectedValue the throw hands over to an animation toward valueToIndex.
			// In Value mode that is the item the value came to rest on.
			if (MathUtils.AlmostEqual(Strategy.Value.X, Strategy.SelectedValue))
			{
				if (Strategy.ThrowCalculatesTo == ThrowCalculatesTo.Value)
					valueToIndex = Strategy.ItemIndexByValue;
				StopThrowEffect();
				Stop();
				StartAnimateToValue(valueToIndex);
			}
		}

		/// <summary>
		/// Skipped while an animation already runs. In ItemFromRight mode the animation limits are
		/// clamped to the last or first valid item, chosen by the sign of velocity. NaN means no
		/// valid item was found, and the limit is then left unchanged.
		/// An item not shown is shown first, from its place at the front; then the items move
		/// until it stands where the main item stood.
		/// </summary>
		protected void StartAnimateToValue(int endIndex)
		{
			// The name check keeps a second start from restarting an animation already under way.
			if (Strategy.AnimationName == default)
			{
				if (Strategy.ThrowCalculatesTo == ThrowCalculatesTo.ItemFromRight)
				{
					if (Math.Sign(Strategy.ValueSpring.Velocity.X) > 0)
					{
						float item = Strategy.GetNextValidItemByIndex(Strategy.LastItemIndex, -1).Item2;
						if (!Single.IsNaN(item))
							Strategy.AnimationMaxer = item;
					}

					if (Math.Sign(Strategy.ValueSpring.Velocity.X) < 0)
					{
						var element = Strategy.GetNextValidItemByIndex(Strategy.FirstItemIndex, 1);
						var minValue = element.Item2;
						if (!Single.IsNaN(minValue))
							Strategy.AnimationMinner = minValue;
					}
				}

				// An endIndex of 0 makes DisplayList keep the strategy's own first visible index
				// rather than start from item 0.
				if (DisplayItemAt(firstMainItemIndex) == null || DisplayItemAt(endIndex) == null)
					DisplayList(endIndex);

				// Set before the listener starts, because AnimateToValueHandler reads it from the
				// first frame.
				valueToIndex = endIndex;
				this.SetAnimationListener(ListEventNames.AnimateToValue, this.AnimateToValueHandler);
				Strategy.AnimationName = ListEventNames.AnimateToValue;
			}
		}

		public void StopAnimateToValue()
		{
			this.StopAnimation(Strategy.AnimationName);
			Strategy.AnimationName = null;
		}

		/// <summary>
		/// Uses the same stepping as ToNearestHandler, aimed at the value of valueToIndex. On
		/// arrival, valueIndex becomes the target and indexChanged reports it.
		/// </summary>
		protected void AnimateToValueHandler(object sender, EventArgs e)
		{
			Strategy.ValueSpring.X = Strategy.GetValueByIndex(valueToIndex);
			valueIndex = Strategy.ItemIndexByValue;
			float value = Strategy.ValueSpring.Value.X;
			int direction = Math.Sign(value - Strategy.Value.X);
			if (MathUtils.AlmostDifferent(direction, 0.0f))
				Strategy.Value.X += (float)(Math.Max(Math.Abs(value - Strategy.Value.X) * Strategy.DefaultDamping, 0.5) * direction);

			Strategy.ResistBounds();
			ChangeListValue();
			if (MathUtils.AlmostEqual(Strategy.Value.X, Strategy.ValueSpring.X))
			{
				this.RemoveAnimationListener(ListEventNames.AnimateToValue);
				Strategy.AnimationName = null;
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

				valueIndex = valueToIndex;
				indexChanged?.Invoke(this, new ListViewIndexEventArgs(Strategy.ChildIndexByItemIndex(valueToIndex), valueToIndex, selectedIndexes, isDragging || isMoving));
			}
		}

		protected void ChangeListValue(bool forceChange = false)
		{
			// With no items, nothing is rebuilt and firstVisibleIndex keeps its last value.
			if (Strategy.ItemCount == 0)
				return;

			int first = Strategy.VisibleRange.Item1;
			int last = Strategy.VisibleRange.Item2;
			// A rebuild happens when forced or when the visible range grows past the cached ends,
			// and never for a range whose two ends are equal. Example: a cached first of 5 and a
			// range of (4, 9) rebuild because 4 < 5.
			bool changeFlag = forceChange || first < firstVisibleIndex || last > Strategy.LastVisibleIndex;
			if (first != last && changeFlag)
				DisplayList();

			firstVisibleIndex = Strategy.FirstVisibleIndex;
			Strategy.GetMainItemsRange(header: false);
		}

		#endregion


		#region Specific Display Handler

		private void ShowOrHideBounds()
		{
			// Without a stage, the current visibility is kept.
			hitzone.Visible = this.Stage == null ? hitzone.Visible : this.Stage.DebugDisplayMask.HasFlag(DebugDisplayMask.ListBounds) || showBounds;
		}

		public void AddMask()
		{
			// Clearing first lets each call replace the mask rather than add to it; the filled
			// ViewBounds rectangle in holder's own graphics becomes holder's mask.
			holder.Graphics.Clear();
			holder.Graphics.BeginFill(0xFF00FFFF, 1.0f);
			holder.Graphics.DrawRect(Strategy.ViewBounds);
			holder.Graphics.EndFill();
			holder.Mask = holder.Graphics.DisplayObject;
		}

		public void AddMask(Rectangle maskRect)
		{
			// Stores the rectangle on the strategy only; Setting.ViewBounds, which IsInView reads,
			// keeps its old value.
			Strategy.ViewBounds = maskRect;
			holder.Graphics.Clear();
			holder.Graphics.BeginFill(0xFF00FFFF, 1.0f);
			holder.Graphics.DrawRect(Strategy.ViewBounds);
			holder.Graphics.EndFill();
			holder.Mask = holder.Graphics.DisplayObject;
		}

		/// <summary>
		/// Shifts every child and reports its distance. startMove fires when an edge is first
		/// reached, and only the first IScrollCompanion of a nested scroller updates companions,
		/// once after the loop. The rebuild is deferred while dragging, moving or throwing.
		/// The strategy then finds how far its items went and brings them back within its
		/// (elastic) bounds; the items out of the view are hidden meanwhile.
		/// </summary>
		public virtual void MoveItemsBy(Vector2 deltaPos)
		{
			DisplayObject updateableObj = null;
			foreach (var t in holder.Children)
			{
				var displayObject = t;
				displayObject.X += deltaPos.X;
				displayObject.Y += deltaPos.Y;
				// After the transform is validated, each ListItem stores its Distance for
				// UpdateItems to compare, and ItemDistance gets the same value.
				displayObject.ValidateTransformNow();
				(displayObject as ListItem)?.Distance = Strategy.GetDistanceOfItemToValue(displayObject);
				ItemDistance?.Invoke(displayObject, Strategy.GetDistanceOfItemToValue(displayObject));
				// atBeginning and atEnd switch together, so moving from one edge to the other
				// raises startMove again.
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

				if (this is INestedScroller && displayObject is IScrollCompanion && null == updateableObj)
					updateableObj = displayObject;
			}

			if (null != updateableObj) ((IScrollCompanion)updateableObj).UpdateCompanions(deltaPos);

			// The items are already shifted, so the strategy gets a zero delta and returns the new
			// first main item index through the out argument.
			Strategy.Move(Vector2.Zero, firstVisibleIndex, firstMainItemIndex, isDragging, out firstMainItemIndex);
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
			// Edges that only touch count as outside. Example: a view of (0, 0, 400, 300) shows an
			// item at X 390 with width 50, since 390 < 400 and 440 > 0, but hides one at X 400.
			Rectangle view = Setting.ViewBounds;
			return item.X < view.X + view.Width && item.X + item.Width > view.X && item.Y < view.Y + view.Height && item.Y + item.Height > view.Y;
		}

		/// <summary>
		/// The item shown at a place among the list's items (null when none is), and the place of
		/// an item: the list's children are its items, which its holder holds.
		/// </summary>
		protected new ListItem GetChildAt(int index)
		{
			// Hides the container's GetChildAt, so calls made in this class reach holder's
			// children instead.
			return index >= 0 && index < holder.NumChildren ? holder.GetChildAt(index) as ListItem : null;
		}

		protected new int GetChildIndex(DisplayObject item)
		{
			return holder.GetChildIndex(item);
		}

		/// <summary>
		/// The bounds the items shown cover, in the list's space.
		/// </summary>
		private Rectangle _getContentBounds()
		{
			// With no items, the result is a zero-sized rectangle at the list bounds' origin.
			if (holder.NumChildren == 0)
				return new Rectangle(Strategy.ListBounds.X, Strategy.ListBounds.Y, 0, 0);
			float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
			foreach (var item in holder.Children)
			{
				// Example: items at (10, 0) and (70, 0), each 50 by 20, give left 10 and right
				// 120, so a width of 110 and a height of 20.
				left = Math.Min(left, item.X);
				top = Math.Min(top, item.Y);
				right = Math.Max(right, item.X + item.Width);
				bottom = Math.Max(bottom, item.Y + item.Height);
			}
			return new Rectangle(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// The items shown are not as many as the list shows now.
		/// </summary>
		private bool _shouldRebuild()
		{
			return holder.NumChildren != Strategy.VisibleItems;
		}

		/// <summary>
		/// dataIndex 0 means starting from the strategy's own first visible index, and it also
		/// marks a first display, which skips removing main items and the retry at the end; any
		/// other value is written to the strategy. A resolved index below 0 builds nothing. The
		/// build removes stale children, then fills each visible slot with a new or reused item,
		/// positions it and applies its selection.
		/// </summary>
		public void DisplayList(int dataIndex = 0)
		{
			bool isFirstDisplay = (dataIndex == 0);
			// Captured before any change, so the retry below sees whether the main range moved
			// since the last build.
			var rebuildFlag = firstMainItemIndex != Strategy.FirstMainItemIndex;
			if (dataIndex == 0)
				dataIndex = (firstVisibleIndex = Strategy.FirstVisibleIndex);
			else
				Strategy.FirstVisibleIndex = dataIndex;

			if (dataIndex < 0)
				return;

			if (firstMainItemIndex == INVALID_INDEX)
			{
				// When firstMainItemIndex is unset and this is not a first display, every item of
				// the strategy's main range is removed before rebuilding.
				if (!isFirstDisplay)
				{
					var lastMainIndex = Strategy.LastMainItemIndex;

					for (var i = Strategy.FirstMainItemIndex; i <= lastMainIndex; i++)
					{
						RemoveDisplayItem(Strategy.ChildIndexByItemIndex(i));
					}
				}
			}
			else
			{
				// A negative delta drops that many children, from the end for horizontal lists and
				// from the start otherwise. Example: a delta of -2 runs the loop for 0 and -1,
				// removing two children.
				var delta = Strategy.GetDeltaItemsCount();

				if (Strategy.IsHorizontal())
				{
					if (delta < 0)
					{
						for (var i = 0; i > delta; i--)
						{
							RemoveDisplayItem(holder.NumChildren - 1);
						}
					}
				}
				else
				{
					if (delta < 0)
					{
						for (var i = 0; i > delta; i--)
						{
							RemoveDisplayItem(0);
						}
					}
				}
			}

			for (var i = 0; i < Strategy.VisibleItems; i++)
			{
				// Slot i maps to a data index; an out-of-bounds index leaves that slot unfilled.
				var index = Strategy.GetItemIndexByVisibleIndex(i);

				if (Strategy.OutOfBounds(index))
					continue;

				ListItem listItem;
				CreateItemCallbackArgs args;

				// A slot past the current children gets a new item; otherwise the child already in
				// that slot is reused.
				if ((Strategy.IsHorizontal() && i >= holder.NumChildren) || (!Strategy.IsHorizontal() && i >= holder.NumChildren))
				{
					if (Strategy.StrategyType == ListStrategies.Vertical && i >= Strategy.VisibleItems)
						continue;
					var itemType = getItemTypeFunction(index);
					if (null == itemType) continue;
					listItem = null;
					var itemData = Strategy.GetDataProvider(index);
					args = new CreateItemCallbackArgs(itemData, itemType);
					if (null == listItem) listItem = CreateItemFunction(index, args) as ListItem;

					// Listeners are checked before adding, so an item that already has them does
					// not get them twice.
					if (!listItem.HasEventListener(ItemEventNames.Transition, ItemManager.OnItemTransition))
						listItem.SetAnimationListener(ItemEventNames.Transition, ItemManager.OnItemTransition);

					if (!listItem.HasEventListener(ListEventNames.ItemTouch, OnItemTap))
						listItem.SetTouchListener(ListEventNames.ItemTouch, OnItemTap);

					if (!listItem.HasEventListener(ListEventNames.ItemTouch, OnItemHold))
						listItem.SetTouchListener(ListEventNames.ItemTouch, OnItemHold);

					listItem.Skin.ItemData = args;
					listItem.Skin.ComposeByState();
					// Inserting at i keeps each child's index equal to its visible slot.
					holder.AddChildAt(listItem, i);
					itemCreated?.Invoke(this, new ItemCreatedEventArgs(index, Strategy.ItemIndexByChildIndex(i), listItem));
				}
				else
				{
					listItem = (ListItem)holder.GetChildAt(i);
					var currentItemType = listItem.ItemData.Type;
					var newItemType = getItemTypeFunction(index);
					var itemData = Strategy.GetDataProvider(index);
					args = new CreateItemCallbackArgs(itemData, newItemType);
					// A reused child whose item type changed is replaced unless it is pooled. Its
					// selection is cleared, it goes to the pool, and RemoveDisplayItem takes it
					// out before a new item is created in the same slot.
					if (currentItemType != newItemType && !listItem.IsPooled)
					{
						int listItemIndex = selectedIndexes.IndexOf(listItem.Index);
						listItem.SetSelection(false, listItemIndex, orderChanged: listItem.Index != listItemIndex);
						var oldListItem = listItem;
						pool.ReturnObject(listItem);
						listItem = null;
						if (null == listItem)
						{
							int itemIndex = holder.GetChildIndex(oldListItem);
							// RemoveDisplayItem raises the old item's itemDisposed before the new
							// item's itemCreated.
							RemoveDisplayItem(itemIndex);
							listItem = CreateItemFunction(index, args) as ListItem;

							if (!listItem.HasEventListener(ItemEventNames.Transition, ItemManager.OnItemTransition))
								listItem.SetAnimationListener(ItemEventNames.Transition, ItemManager.OnItemTransition);

							if (!listItem.HasEventListener(ListEventNames.ItemTouch, OnItemTap))
								listItem.SetTouchListener(ListEventNames.ItemTouch, OnItemTap);

							if (!listItem.HasEventListener(ListEventNames.ItemTouch, OnItemHold))
								listItem.SetTouchListener(ListEventNames.ItemTouch, OnItemHold);

							holder.AddChildAt(listItem, i);
							itemCreated?.Invoke(this, new ItemCreatedEventArgs(index, Strategy.ItemIndexByChildIndex(i), listItem));
						}
					}

					// Every kept or replacing child gets fresh data and is recomposed, and its
					// Removed flag is reset.
					listItem.Skin.ItemData = args;
					listItem.Skin.Removed = false;
					listItem.Skin.ComposeByState();
				}

				// Index is set before itemData is raised, so handlers see the new index.
				listItem.Index = index;
				itemData?.Invoke(this, new ItemCreatedEventArgs(index, Strategy.ItemIndexByChildIndex(i), listItem));
				// Both coordinates start as NaN. A branch below that assigns neither, as for the
				// first item, leaves them NaN.
				listItem.X = float.NaN;
				listItem.Y = float.NaN;
				listItem.ValidateTransformNow();

				if (Strategy.StrategyType == ListStrategies.Grid)
				{
					var gridIndex = Strategy.GetGridIndexByIndex(index);
					if (gridIndex.X == 0)
					{
						// The first column sits half the list width from the centre. Example: a
						// width of 400 and spacing of 10 give -200 for a horizontal list and -10 +
						// 200 = 190 otherwise.
						listItem.X = (float)((Strategy.IsHorizontal() ? 0 : -Strategy.ScaledSpacing) - Strategy.ListBounds.Width * 0.5 * (Strategy.IsHorizontal() ? 1 : -1));
					}
					else
					{
						var prevRightMargin = Strategy.GetItemByGridIndex(gridIndex / new Vector2(-1.0f, -1.0f)).Margins.Right;
						// Other columns are placed after the child one column back in holder:
						// CurrentColumns children back for horizontal grids, one child back
						// otherwise.
						var behind = GetChildAt(GetChildIndex(listItem) + (Strategy.IsHorizontal() ? -Strategy.CurrentColumns : -1));
						listItem.X = (float)(behind.X + behind.Width + behind.RightMargin + (Strategy.IsHorizontal() ? 0 : Strategy.ScaledSpacing) + listItem.LeftMargin + (Strategy.IsHorizontal() ? (-prevRightMargin - Strategy.ScaledSpacing) : prevRightMargin));
					}

					if (gridIndex.Y == 0)
					{
						if (!Strategy.IsHorizontal())
						{
							var hasValidIndex = Strategy.FirstValidIndex(0, -1) >= 0;
							var fromTopMargin = Strategy.IsHorizontal() || hasValidIndex ? listItem.RightMargin : Strategy.ListItemRightMargin;
							var fromTopDeltaHeight = Strategy.GetItemHeightByIndex(index) - Strategy.ListBounds.Height;
							var fromTopPosDelta = fromTopMargin + fromTopDeltaHeight * 0.5;
							listItem.Y = (float)fromTopPosDelta;
						}
					}
					else
					{
						if (!Strategy.IsHorizontal())
						{
							if (gridIndex.Y > 0)
							{
								var behind = GetChildAt(GetChildIndex(listItem) + (Strategy.IsHorizontal() ? -1 : -Strategy.CurrentColumns));
								var negSpace = behind.Margins.Bottom;
								var upDelta = Strategy.IsHorizontal() ? 0 : (0.5 * (Strategy.ItemHeight - Strategy.GetItemHeightByIndex(behind.Index)));
								// Rows after the first are placed below the child one row back,
								// offset by that child's half height, margins and the spacing, and
								// by half the difference between the standard item height and that
								// child's height.
								listItem.Y = (float)(behind.Y + behind.Height * 0.5 * Strategy.HalfSign + behind.BottomMargin + (Strategy.IsHorizontal() ? -Strategy.ScaledSpacing : Strategy.ScaledSpacing) + listItem.TopMargin + (Strategy.IsHorizontal() ? (-negSpace + Strategy.ScaledSpacing) : negSpace) + (upDelta * -1));
							}
							else
							{
								var prevTopMargin =
									Strategy.GetItemByGridIndex(gridIndex / new Vector2(-1.0f, -1.0f)).Margins.Top;
								var behind = GetChildAt(GetChildIndex(listItem) + (Strategy.IsHorizontal() ? -1 : -Strategy.CurrentColumns));
								var negSpace = behind.Margins.Bottom;
								var upDelta = Strategy.IsHorizontal() ? 0 : (0.5 * (Strategy.ItemHeight - Strategy.GetItemHeightByIndex(behind.Index)));
								listItem.Y = (float)(behind.Y + behind.Height * 0.5 * Strategy.HalfSign + behind.BottomMargin + (Strategy.IsHorizontal() ? -Strategy.ScaledSpacing : Strategy.ScaledSpacing) + listItem.TopMargin + (Strategy.IsHorizontal() ? (-negSpace + Strategy.ScaledSpacing) : negSpace) + (upDelta * -1));
							}
						}
					}

					// Grid bounds are updated after each item is placed.
					Strategy.UpdateBounds();
				}
				else
				{
					if (Strategy.IsHorizontal())
					{
						if (Strategy.StrategyType != ListStrategies.Vertical || ((!Strategy.IsHorizontal() && Strategy.CurrentColumns > 1) || Strategy.CurrentItems == 1))
						{
							if (GetChildAt(0) == null || index == Strategy.FirstItemIndex)
							{
								listItem.X = float.NaN;
							}
							else
							{
								var prevIndex = Strategy.NextIndex(index, -1);
								var halfDelta = listItem.Width * Strategy.HalfSign;
								// Positions follow from child 0: deltaItems is its index minus
								// this item's index, negative for later items. Example: child 0
								// with index 3 at X 0 and an item with index 5 give deltaItems -2,
								// so X = 2 × (itemSpacing + XRegistration − prevItemSpacing +
								// prevDelta) once the sign(-2) factor is applied.
								var deltaItems = GetChildAt(0).Index - index;

								// A set FixedWidth replaces the measured width, signed by the
								// direction from child 0.
								if (!float.IsNaN(listItem.FixedWidth))
									halfDelta = (float)listItem.FixedWidth * Strategy.HalfSign * Math.Sign(deltaItems);

								var prevHalfDelta = GetChildAt(0).Width * Strategy.HalfSign;

								if (!float.IsNaN(GetChildAt(0).FixedWidth))
									prevHalfDelta = (float)GetChildAt(0).FixedWidth * Strategy.HalfSign * Math.Sign(deltaItems);

								var itemSpacing = Strategy.IsHorizontal() ? -Strategy.ScaledSpacing : Strategy.ScaledSpacing;
								var prevItemSpacing = (Strategy.IsHorizontal() || prevIndex < Strategy.FirstItemIndex) ? Strategy.GetItemHRightMarginByIndex(index) : Strategy.ListItemRightMargin;
								var prevDelta = halfDelta - prevHalfDelta;
								var fromLeftDelta = (itemSpacing + listItem.XRegistration - prevItemSpacing + prevDelta) * Math.Sign(deltaItems);
								listItem.X = (float)(GetChildAt(0).X + deltaItems * fromLeftDelta);
							}
						}
						else
						{
							if (Strategy.IsHorizontal())
							{
								var hasValidIndex = Strategy.LastValidIndex(Strategy.LastItemIndex, 1) >= 0;
								var fromRightMargin =
									(Strategy.IsHorizontal() || hasValidIndex) ? listItem.LeftMargin : Strategy.ListItemRightMargin;
								var fromRightDeltaWidth = Strategy.GetItemWidthByIndex(index) - Strategy.ListBounds.Width;
								var fromRightPosDelta = fromRightMargin + fromRightDeltaWidth * 0.5;
								listItem.X = (float)fromRightPosDelta;
							}
							else
							{
								var fromTopPosDelta = listItem.TopMargin + (Strategy.GetItemHeightByIndex(index) - Strategy.ListBounds.Height) * 0.5;
								listItem.Y = (float)fromTopPosDelta;
							}
						}
					}
					else
					{
						// The column position is half of a width: the width of the items shown
						// when the strategy is fixed, otherwise the list bounds' width, and
						// negative for the Vertical strategy. Example: a width of 300 gives -150
						// for Vertical and 150 otherwise.
						listItem.X = (float)((Strategy.IsFixed() ? _getContentBounds() : Strategy.ListBounds).Width * 0.5 * (Strategy.StrategyType == ListStrategies.Vertical ? -1 : 1));
						if (GetChildAt(0) == null || index == Strategy.FirstItemIndex)
						{
							listItem.Y = float.NaN;
						}
						else
						{
							var prevIndex = Strategy.NextIndex(index, -1);
							var halfDelta = listItem.Height * Strategy.HalfSign;
							var deltaItems = GetChildAt(0).Index - index;

							if (!float.IsNaN(listItem.FixedHeight))
								halfDelta = (float)listItem.FixedHeight * Strategy.HalfSign * Math.Sign(deltaItems);

							var prevHalfDelta = GetChildAt(0).Height * Strategy.HalfSign;

							if (!float.IsNaN(GetChildAt(0).FixedHeight))
								prevHalfDelta = (float)GetChildAt(0).FixedHeight * Strategy.HalfSign * Math.Sign(deltaItems);

							var itemSpacing = Strategy.IsHorizontal() ? -Strategy.ScaledSpacing : Strategy.ScaledSpacing;
							var prevItemSpacing = (Strategy.IsHorizontal() || prevIndex < Strategy.FirstItemIndex) ? Strategy.GetItemBBottomMarginByIndex(index) : Strategy.ListItemRightMargin;
							var prevDelta = halfDelta - prevHalfDelta;
							var fromTopDelta = (itemSpacing + listItem.YRegistration - prevItemSpacing + prevDelta) * Math.Sign(deltaItems);
							// Y follows from child 0 the same way X does for horizontal lists,
							// using heights, FixedHeight and bottom margins.
							listItem.Y = (float)(GetChildAt(0).Y + deltaItems * fromTopDelta);
						}
					}
				}

				bool isSelected = selectedIndexes.Contains(index);
				// Selection state is applied to every placed item, with orderChanged set to true.
				listItem.SetSelection(Strategy.IsItemSelectable(index) && isSelected, selectedIndexes.IndexOf(index), orderChanged: true);
				listItem.Visible = true;
				listItem.ValidateTransformNow();

				lastDisplayedIndex = index;
			}

			// The first build records the strategy's first main item index.
			if (firstMainItemIndex == INVALID_INDEX)
				firstMainItemIndex = Strategy.FirstMainItemIndex;
			// A second build runs from firstVisibleIndex when a non-first display found that the
			// main range moved, or when a grid of one item or one row shows a different number of
			// children than VisibleItems. During a drag or move, the strategy's interactions are
			// cleared and SelectedValue is pinned to the spring's X first.
			if ((!isFirstDisplay && rebuildFlag) || (Strategy.StrategyType == ListStrategies.Grid && _shouldRebuild() && (Strategy.VisibleItems == 1 || Strategy.CurrentRows == 1)))
			{
				Strategy.UpdateBounds(forceUpdate: true);
				firstMainItemIndex = Strategy.FirstMainItemIndex;
				if (isDragging || isMoving)
				{
					var interactionStopper = Strategy.ValueSpring.X;
					Strategy.ClearInteractions();
					Strategy.SelectedValue = interactionStopper;
				}

				// The inner build does the final UpdateBounds and OnListRebuilded, so this one
				// returns without them.
				DisplayList(firstVisibleIndex);
				return;
			}

			Strategy.UpdateBounds();
			Strategy.OnListRebuilded();
		}

		/// <summary>
		/// A running throw or move is stopped first, and valueIndex is recomputed from where the
		/// value stopped. The target is one IndexIncrement back, through NextIndex, from the index
		/// LastValidIndex finds from valueIndex with a step of -1. It is animated to only if it is
		/// in bounds and not below the first valid index, and valueIndex becomes that starting
		/// index.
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

			if (Strategy.PreviousName == null)
			{
				// The value is rounded onto SelectedValue before stepping, so the step starts from
				// a settled position.
				Strategy.Value.X = (float)Math.Round(Strategy.SelectedValue);
				var minIndex = Strategy.FirstValidIndex(Strategy.FirstItemIndex, 1);
				var maxIndex = Strategy.LastValidIndex(valueIndex, -1);
				var index = Strategy.NextIndex(maxIndex, -Strategy.IndexIncrement);
				if (!Strategy.OutOfBounds(index) && index >= minIndex)
				{
					valueIndex = maxIndex;
					StartAnimateToValue(index);
				}
			}
		}

		/// <summary>
		/// Mirrors Previous: the target is one IndexIncrement on from the index FirstValidIndex
		/// finds from valueIndex with a step of 1, and it is animated to only if in bounds and not
		/// past the last valid index.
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

			if (Strategy.NextName == null)
			{
				Strategy.Value.X = (float)Math.Round(Strategy.SelectedValue);
				var maxIndex = Strategy.LastValidIndex(Strategy.LastItemIndex, -1);
				var minIndex = Strategy.FirstValidIndex(valueIndex, 1);
				var index = Strategy.NextIndex(minIndex, Strategy.IndexIncrement);
				if (!Strategy.OutOfBounds(index) && index <= maxIndex)
				{
					valueIndex = minIndex;
					StartAnimateToValue(index);
				}
			}
		}

		#endregion
	}
}
