namespace Ixtarex.Engine
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Provides strongly typed indexed element access, as well as being able to report changes.
	/// </summary>
	public partial class ObservableGameObjectList : ObservableGameObjectCollection, IList<GameObject>, IList
	{
		private IndexedGameObjectListItemDelegate itemAddedEvent = null;
		private IndexedGameObjectListItemDelegate itemRemovedEvent = null;
		private IndexedGameObjectListItemDelegate beforeItemAddedEvent = null;
		private IndexedGameObjectListItemDelegate beforeItemRemovedEvent = null;

		/// <summary>
		/// Invoked when an item will be changed on the list.
		/// </summary>
		public event IndexedGameObjectListItemDelegate ItemAdded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.itemAddedEvent += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.itemAddedEvent -= value;
			}
		}

		/// <summary>
		/// Invoked when an item has been changed on the list.
		/// </summary>
		public event IndexedGameObjectListItemDelegate ItemRemoved
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.itemRemovedEvent += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.itemRemovedEvent -= value;
			}
		}

		/// <summary>
		/// Invoked when an item will be changed on the list.
		/// </summary>
		public event IndexedGameObjectListItemDelegate BeforeItemAdded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.beforeItemAddedEvent += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.beforeItemAddedEvent -= value;
			}
		}

		/// <summary>
		/// Invoked when an item has been changed on the list.
		/// </summary>
		public event IndexedGameObjectListItemDelegate BeforeItemRemoved
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.beforeItemRemovedEvent += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.beforeItemRemovedEvent -= value;
			}
		}

		/// <summary>
		/// The first growth from an empty array allocates this many slots, and later growth
		/// doubles: 4, 8, 16.
		/// </summary>
		private const Int32 _defaultCapacity = 4;
		private static readonly GameObject[] _emptyArray = new GameObject[0];

		/// <summary>
		/// This gates only the OnChanging and OnChanged virtual hooks. The Changing and Changed
		/// events fire whether or not it is set.
		/// </summary>
		private Boolean raiseChange = false;
		private Action changingEvent = null;
		private Action changedEvent = null;

		/// <summary>
		/// Slots from _size up to list.Length are kept null by the removal paths, so no references
		/// are held past Count.
		/// </summary>
		private Int32 _size; // Do not rename (binary serialization)
		private GameObject[] list; // Do not rename (binary serialization)
		private static IndexedGameObjectListItemArgs _forceInstance;

		/// <summary>
		/// List changing event handler.
		/// </summary>
		public event Action Changing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.changingEvent += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.changingEvent -= value;
			}
		}

		/// <summary>
		/// List changed event handler.
		/// </summary>
		public event Action Changed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.changedEvent += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.changedEvent -= value;
			}
		}

		/// <summary>
		/// Constructs an empty list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableGameObjectList()
		{
			// All empty lists share this static array. Its length is zero, so the first Add or
			// Insert replaces it before anything is written.
			this.list = _emptyArray;
		}

		/// <summary>
		/// Constructs a new instance that will report changes to the GameObject specified.
		/// </summary>
		/// <param name="observer">The observer that will receive change notifications.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableGameObjectList(IGameObjectCollectionObserver observer) : base(observer)
		{
			this.list = _emptyArray;
		}

		/// <summary>
		/// Constructs a list with a given initial capacity.
		/// </summary>
		/// <param name="capacity">The initial capacity in which to make room for the items.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableGameObjectList(Int32 capacity)
		{
			// A negative capacity throws OverflowException from the allocation. Zero gives a
			// private empty array, and growth then starts at 4.
			this.list = new GameObject[capacity];
		}

		/// <summary>
		/// Constructs a list containing the elements of the specified collection.
		/// </summary>
		/// <param name="collection">The collection whose elements are added to the list.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableGameObjectList(IEnumerable<GameObject> collection)
		{
			// list must be non-null before AddRange, since every capacity check reads list.Length.
			this.list = _emptyArray;
			this.AddRange(collection);
		}

		/// <summary>
		/// Inserts an item into this list at a specified index.
		/// </summary>
		/// <param name="item">The object to insert.</param>
		/// <param name="index">The location in which to insert the object.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(Int32 index, GameObject item)
		{
			// An index equal to _size is accepted and appends after the last element.
			if (index > this._size)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			// Growth happens before any notification, so a failed allocation leaves the list
			// unchanged and no events fired.
			if (this._size == this.list.Length)
			{
				this.EnsureCapacity(this._size + 1);
			}

			var itemToAdd = item;

			GameObject data = null;

			if (itemToAdd != null)
			{
				// Hooks and events receive the value produced through the out parameter, not item
				// itself. For a null item that value stays null.
				itemToAdd.RegisterUnlockedReferenceChange(out data);
			}

			var insertIndex = index;

			// Order is: before-add hook and event, Changing, shift and store, _size bump, added
			// hook and event, Changed. Before-handlers still see the old contents and Count.
			this.OnBeforeItemAdded(data, insertIndex);

			this.BeforeItemAddedEvent(data, insertIndex);

			if (this.raiseChange)
			{
				this.OnChanging();
			}

			this.changingEvent.Trigger();

			// Shift the tail one slot right; Array.Copy handles the overlapping range. Example:
			// _size 3, index 1 moves slots 1..2 to 2..3.
			if (this._size > insertIndex)
			{
				Array.Copy(this.list, insertIndex, this.list, insertIndex + 1, this._size - insertIndex);
			}

			var itemToStore = item;

			GameObject gameObject = null;

			if (itemToStore != null)
			{
				// The stored value comes from its own registration call, separate from the one
				// whose result the hooks receive.
				itemToStore.RegisterUnlockedReferenceChange(out gameObject);
			}

			this.list[insertIndex] = gameObject;

			// _size rises only after the store, so added handlers see the new Count.
			++this._size;

			this.OnItemAdded(data, insertIndex);

			this.ItemAddedEvent(data, insertIndex);

			if (this.raiseChange)
			{
				this.OnChanged();
			}

			this.changedEvent.Trigger();

			// Released only after Changed has fired, so every handler runs while the registration
			// is held.
			if (itemToAdd != null)
			{
				itemToAdd.UnregisterUnlockedReferenceChange();
			}
		}

		/// <summary>
		/// Removes the element at the specified index of this list.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAt(Int32 index)
		{
			if (index >= this._size)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			var removeIndex = index;
			// Captured before the shift, which would otherwise overwrite this slot.
			var item = this.list[removeIndex];

			this.OnBeforeItemRemoved(item, removeIndex);

			this.BeforeItemRemovedEvent(item, removeIndex);

			if (this.raiseChange)
			{
				this.OnChanging();
			}

			this.changingEvent.Trigger();

			// After the decrement _size indexes the last used slot. Example: _size 4, remove at 1
			// copies 2 elements from slots 2..3 to 1..2, then clears slot 3.
			--this._size;

			if (removeIndex < this._size)
			{
				Array.Copy(this.list, removeIndex + 1, this.list, removeIndex, this._size - removeIndex);
			}

			// Clears the vacated slot to keep the array free of references past _size.
			this.list[this._size] = null;

			// Removed handlers run after the array and Count already reflect the removal.
			this.OnItemRemoved(item, removeIndex);

			this.ItemRemovedEvent(item, removeIndex);

			if (this.raiseChange)
			{
				this.OnChanged();
			}

			this.changedEvent.Trigger();
		}

		/// <summary>
		/// Gets or sets the element at the specified index of this list.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get or set.</param>
		/// <returns>The element at the specified index of this list.</returns>
		public GameObject this[Int32 index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Bounded by _size, not list.Length, so spare capacity slots are not exposed.
				if (index >= this._size)
				{
					throw new ArgumentOutOfRangeException("index");
				}

				return this.list[index];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (index >= this._size)
				{
					throw new ArgumentOutOfRangeException("index");
				}

				var itemIndex = index;
				var item = this.list[itemIndex];
				var data = value;

				GameObject newItem = null;
				if (data != null)
				{
					data.RegisterUnlockedReferenceChange(out newItem);
				}

				// This is a reference comparison against the registered value. Assigning the same
				// reference fires nothing.
				if (item != newItem)
				{
					if (this.raiseChange)
					{
						this.OnChanging();
					}

					this.changingEvent.Trigger();

					// Equals decides the hooks. An equal but distinct object replaces the slot and
					// fires Changing and Changed, but no removed or added hooks, so parent links
					// stay as they were.
					bool isSame = (item != null) ? item.Equals(value) : ((value == null) ? true : value.Equals(item));
					if (isSame == false)
					{
						this.OnBeforeItemRemoved(item, itemIndex);

						this.BeforeItemRemovedEvent(item, itemIndex);
					}

					this.list[itemIndex] = newItem;

					if (isSame == false)
					{
						this.OnItemRemoved(item, itemIndex);

						this.ItemRemovedEvent(item, itemIndex);
					}

					// Here the before-add hook runs after the new value is already stored, unlike
					// Add and Insert. A null value skips it.
					if (newItem != null)
					{
						newItem.UnregisterUnlockedReferenceChange();

						if (isSame == false)
						{
							this.OnBeforeItemAdded(newItem, itemIndex);

							this.BeforeItemAddedEvent(newItem, itemIndex);
						}
					}

					if (isSame == false)
					{
						this.OnItemAdded(newItem, itemIndex);

						this.ItemAddedEvent(newItem, itemIndex);
					}

					if (this.raiseChange)
					{
						this.OnChanged();
					}

					this.changedEvent.Trigger();

					if (item != null)
					{
						item.UnregisterUnlockedReferenceChange();
					}
				}
				else if (data != null)
				{
					data.UnregisterUnlockedReferenceChange();
				}
			}
		}

		/// <summary>
		/// Adds an object to the end of this list.
		/// </summary>
		/// <param name="item">The item to be added to the end of this list. </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(GameObject item)
		{
			if (this._size == this.list.Length)
			{
				this.EnsureCapacity(this._size + 1);
			}

			var itemToAdd = item;

			GameObject data = null;

			if (itemToAdd != null)
			{
				itemToAdd.RegisterUnlockedReferenceChange(out data);
			}

			// This is the slot the item will occupy, the size before the increment.
			var index = this._size;

			this.OnBeforeItemAdded(data, index);

			this.BeforeItemAddedEvent(data, index);

			if (this.raiseChange)
			{
				this.OnChanging();
			}

			this.changingEvent.Trigger();

			var itemToStore = item;

			GameObject gameObject = null;

			if (itemToStore != null)
			{
				itemToStore.RegisterUnlockedReferenceChange(out gameObject);
			}

			this.list[this._size++] = gameObject;

			this.OnItemAdded(data, index);

			this.ItemAddedEvent(data, index);

			if (this.raiseChange)
			{
				this.OnChanged();
			}

			this.changedEvent.Trigger();

			if (itemToAdd != null)
			{
				itemToAdd.UnregisterUnlockedReferenceChange();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnsureCapacity(Int32 min)
		{
			if (this.list.Length < min)
			{
				// Growth: empty becomes 4, otherwise the length doubles, but never below min.
				// Example: Length 4, min 5 gives 8. If doubling overflows to a negative number,
				// the min check falls back to min.
				var newCapacity = (this.list.Length == 0) ? _defaultCapacity : (this.list.Length * 2);

				if (newCapacity < min)
				{
					newCapacity = min;
				}

				this.Capacity = newCapacity;
			}
		}

		private Int32 Capacity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Only the first _size slots are copied. A value below _size would make Array.Copy
				// throw; EnsureCapacity only passes larger values.
				if (value != this.list.Length)
				{
					if (value > 0)
					{
						var objs = new GameObject[value];

						if (this._size > 0)
						{
							Array.Copy(this.list, objs, this._size);
						}

						this.list = objs;
					}
					else
					{
						// Zero or negative falls back to the shared empty array.
						this.list = _emptyArray;
					}
				}
			}
		}

		/// <summary>
		/// Removes all elements from this list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			// Changing fires once before all per-item hooks and Changed once after. Each slot is
			// nulled between its before and after hooks, while _size keeps the old count until the
			// loop ends.
			if (this.raiseChange)
			{
				this.OnChanging();
			}

			this.changingEvent.Trigger();

			var i = 0;

			while (i < this._size)
			{
				var item = this.list[i];

				this.OnBeforeItemRemoved(item, i);

				this.BeforeItemRemovedEvent(item, i);

				this.list[i] = null;

				this.OnItemRemoved(item, i);

				this.ItemRemovedEvent(item, i);

				++i;
			}

			this._size = 0;

			if (this.raiseChange)
			{
				this.OnChanged();
			}

			this.changedEvent.Trigger();
		}

		/// <summary>
		/// Copies the elements of this list to an System.Array, starting at a particular System.Array index.
		/// </summary>
		/// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from this list. The System.Array must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(GameObject[] array, Int32 arrayIndex)
		{
			// Copies only the _size used elements. Array.Copy throws if the array lacks room from
			// arrayIndex on.
			Array.Copy(this.list, 0, array, arrayIndex, this._size);
		}

		/// <summary>
		/// Gets the number of elements contained in this list.
		/// </summary>
		public Int32 Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._size;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the list is read-only.
		/// </summary>
		/// <returns>true if the list is read-only; otherwise, false.</returns>
		Boolean ICollection<GameObject>.IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the list is read-only.
		/// </summary>
		/// <returns>true if the list is read-only; otherwise, false.</returns>
		Boolean IList.IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Determines whether the list has a fixed size.
		/// </summary>
		/// <returns>true if the list has a fixed size; otherwise, false.</returns>
		Boolean IList.IsFixedSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the list.
		/// </summary>
		/// <returns>An object that can be used to synchronize access to the list.</returns>
		Object ICollection.SyncRoot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether access to the list is synchronized (thread safe).
		/// </summary>
		/// <returns>true if access to the list is synchronized (thread safe); otherwise, false.</returns>
		Boolean ICollection.IsSynchronized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the element at the specified index of this list.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get or set.</param>
		/// <returns>The element at the specified index of this list.</returns>
		Object IList.this[Int32 index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this[index];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// A value of another type throws InvalidCastException; null passes the cast.
				this[index] = (GameObject)value;
			}
		}

		/// <summary>
		/// Inserts an item into this list at a specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The object to insert into the list.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IList.Insert(Int32 index, Object value)
		{
			this.Insert(index, (GameObject)value);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from this list.
		/// </summary>
		/// <param name="value">The object to remove from this list.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IList.Remove(Object value)
		{
			this.Remove((GameObject)value);
		}

		/// <summary>
		/// Copies the elements of this list to an System.Array, starting at a particular System.Array index.
		/// </summary>
		/// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from this list. The System.Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollection.CopyTo(Array array, Int32 index)
		{
			Array.Copy(this.list, 0, array, index, this._size);
		}

		/// <summary>
		/// Auxiliar method for the OnItemAdded event.
		/// </summary>
		/// <param name="item">An added item.</param>
		/// <param name="index">The array index of added item.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemAdded(GameObject item, Int32 index)
		{
			base.OnItemAdded(item, index);

			// The type test is false for null, so OnAdded runs only for an actual object.
			if (item is GameObject)
			{
				var gameObject = item;

				// A false result is only logged. The item stays in the list and the added event
				// still fires afterwards.
				if (gameObject.OnAdded() == false)
				{
					var gameObjectName = (gameObject.Name != null) ? gameObject.Name : String.Empty;
					global::Ixtarex.Log.Warning("ObservableGameObjectList.OnItemAdded() -> The GameObject (\"" + gameObjectName + "\") is on a inconsistent state after adding to the collection. Check if the OnAdded() method of the GameObject of type " + gameObject.GetType() + " is correct");
				}

				return;
			}
		}

		/// <summary>
		/// Auxiliar method for the OnItemRemoved event.
		/// </summary>
		/// <param name="item">A removed item.</param>
		/// <param name="index">The array index of removed item.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemRemoved(GameObject item, Int32 index)
		{
			base.OnItemRemoved(item, index);

			if (item is GameObject)
			{
				item.OnRemoved();

				return;
			}
		}

		/// <summary>
		/// Auxiliar method for the OnBeforeItemAdded event.
		/// </summary>
		/// <param name="item">A item to add.</param>
		/// <param name="index">Desire array index to add at.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnBeforeItemAdded(GameObject item, Int32 index)
		{
			base.OnBeforeItemAdded(item, index);

			if (item is GameObject)
			{
				return;
			}
		}

		/// <summary>
		/// Auxiliar method for the OnBeforeItemRemoved event.
		/// </summary>
		/// <param name="item">A item to remove.</param>
		/// <param name="index">The array index of the item to remove.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnBeforeItemRemoved(GameObject item, Int32 index)
		{
			base.OnBeforeItemRemoved(item, index);

			if (item is GameObject)
			{
				return;
			}
		}

		/// <summary>
		/// Auxiliar method called just before the List is changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanging()
		{
		}

		/// <summary>
		/// Auxiliar method called just after the List is changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanged()
		{
		}

		/// <summary>
		/// The index of the first occurrence of item, or -1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Int32 IndexOf(GameObject item)
		{
			return Array.IndexOf(this.list, item, 0, this._size);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Boolean Contains(GameObject item)
		{
			return this.IndexOf(item) >= 0;
		}

		/// <summary>
		/// Removes the first occurrence of item through RemoveAt, so the same hooks and events fire.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Boolean Remove(GameObject item)
		{
			var index = this.IndexOf(item);
			if (index < 0)
			{
				return false;
			}

			this.RemoveAt(index);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddRange(IEnumerable<GameObject> collection)
		{
			foreach (var item in collection)
			{
				this.Add(item);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		Int32 IList.Add(Object value)
		{
			this.Add((GameObject)value);
			return this._size - 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		Boolean IList.Contains(Object value)
		{
			return this.Contains(value as GameObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		Int32 IList.IndexOf(Object value)
		{
			return this.IndexOf(value as GameObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator<GameObject> GetEnumerator()
		{
			return new ObservableGameObjectEnumerator(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// The observer hears each change first, then the subscribers of the event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BeforeItemAddedEvent(GameObject item, Int32 index)
		{
			this.Observer?.OnBeforeItemAdded(this, item, index);
			this.beforeItemAddedEvent?.Invoke(new IndexedGameObjectListItemArgs(item, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ItemAddedEvent(GameObject item, Int32 index)
		{
			this.Observer?.OnItemAdded(this, item, index);
			this.itemAddedEvent?.Invoke(new IndexedGameObjectListItemArgs(item, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BeforeItemRemovedEvent(GameObject item, Int32 index)
		{
			this.Observer?.OnBeforeItemRemoved(this, item, index);
			this.beforeItemRemovedEvent?.Invoke(new IndexedGameObjectListItemArgs(item, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ItemRemovedEvent(GameObject item, Int32 index)
		{
			this.Observer?.OnItemRemoved(this, item, index);
			this.itemRemovedEvent?.Invoke(new IndexedGameObjectListItemArgs(item, index));
		}

		// The structure about to be returned from the IEnumerable<GameObject>
		// and IEnumerable objects, which are both created in a single location.
		// This helps the inlining optimizer.
		private partial struct ObservableGameObjectEnumerator : IEnumerator<GameObject>, IDisposable, IEnumerator
		{
			public Int32 index;
			private ObservableGameObjectList list;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ObservableGameObjectEnumerator(ObservableGameObjectList list)
			{
				// -1 places the enumerator before the first element. Reading Current there throws
				// from the array access.
				this.index = -1;
				this.list = list;
			}

			public GameObject Current
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// Reads through the list indexer, so it sees the current contents and applies
					// the _size bound.
					return this.list[this.index];
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose() { }

			Object IEnumerator.Current
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.Current;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Reset() { }
		}

		private partial struct ObservableGameObjectEnumerator
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Boolean MoveNext()
			{
				return ++this.index < this.list.Count;
			}
		}
	}

	/// <summary>
	/// Handler of the list's ItemAdded, ItemRemoved, BeforeItemAdded and BeforeItemRemoved events.
	/// </summary>
	public delegate void IndexedGameObjectListItemDelegate(IndexedGameObjectListItemArgs e);

	/// <summary>
	/// Mutable value type pairing an item with its index; copies do not share later changes.
	/// </summary>
	public struct IndexedGameObjectListItemArgs
	{
		public GameObject Item;
		public Int32 Index;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IndexedGameObjectListItemArgs(GameObject item, Int32 index)
		{
			this.Item = item;
			this.Index = index;
		}
	}
}
