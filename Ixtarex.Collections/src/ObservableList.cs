/*
 * Wraps a List<T> so every change passes through Insert, RemoveAt or the indexer setter. These
 * raise, in order, Changing, a Before event with the item and index, the change itself, the
 * matching after event and Changed. Each before and after hook first tells the observer held by
 * ObservableCollection, if any, and then the list's own delegates. Add, Clear and Remove are built
 * on these, and the non-generic IList members cast to T and call the generic ones. Enumeration
 * uses SafeEnumerator, which listens to ItemAdded and ItemRemoved to keep its index on the same
 * item while the list changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	/// <summary>
	/// A list that provides notifications when items get added, removed, or when the whole list is refreshed.
	/// </summary>
	public partial class ObservableList<T> : ObservableCollection<T>, IList<T>, IList
	{
		private IndexedListItemDelegate<T> itemAddedEvent;
		private IndexedListItemDelegate<T> itemRemovedEvent;
		private IndexedListItemDelegate<T> beforeItemAddedEvent;
		private IndexedListItemDelegate<T> beforeItemRemovedEvent;

		private bool raiseChange = true;
		private Action changingEvent;
		private Action changedEvent;

		private List<T> list;

		/// <summary>
		/// A class, not a struct: the handlers it attaches to the list must move this very
		/// enumerator's index, not a boxed copy of it.
		/// </summary>
		private partial class SafeEnumerator : IEnumerator<T>
		{
			/// <summary>
			/// Position of the current item: -1 before the first MoveNext, then moved by MoveNext
			/// and by the list's insert and removal events.
			/// </summary>
			public int index;

			private ObservableList<T> list;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public SafeEnumerator(ObservableList<T> list)
			{
				this.index = -1;
				this.list = list;

				// Subscribing here means the list keeps this enumerator and shifts its index on
				// every insert or removal until Dispose.
				list.ItemAdded += list_ItemAdded;
				list.ItemRemoved += list_ItemRemoved;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void list_ItemAdded(IndexedListItemArgs<T> e)
			{
				// An insert at or before the current position pushes the current item one place
				// right. Example: at index 2, an insert at 1 moves it to 3; an insert at 3 leaves
				// it at 2, so the new item is met next.
				if (e.Index <= this.index)
					this.index++;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void list_ItemRemoved(IndexedListItemArgs<T> e)
			{
				// A removal at or before the current position pulls later items one place left.
				// Example: at index 2, removing index 2 gives 1, and the next MoveNext reaches the
				// item that followed the removed one.
				if (e.Index <= this.index)
					this.index--;
			}

			/// <summary>
			/// Reads the live list, so the value is whatever now sits at the index.
			/// </summary>
			public T Current { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.list[this.index]; } }

			#region IEnumerator impl

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				// Unsubscribing ends the index tracking; an enumerator that is never disposed
				// stays attached to the list.
				this.list.ItemAdded -= this.list_ItemAdded;
				this.list.ItemRemoved -= this.list_ItemRemoved;
			}

			object System.Collections.IEnumerator.Current { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Current; } }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Reset()
			{
				this.index = -1;
			}

			/// <summary>
			/// Steps to the next index; items inserted behind the current one are met, items
			/// removed before they are met are not.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool MoveNext()
			{
				// The index stops at Count, so calls after the end keep returning false.
				if (this.index < this.list.Count)
					this.index++;
				return this.index < this.list.Count;
			}

			#endregion
		}

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableList()
		{
			this.list = new List<T>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableList(ICollectionObserver<T> observer)
			: base(observer)
		{
			this.list = new List<T>();
		}

		/// <summary>
		/// Here and in the collection constructor no observer is set, and the initial items of the
		/// collection constructor raise no events.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableList(int capacity)
		{
			this.list = new List<T>(capacity);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableList(IEnumerable<T> collection)
		{
			this.list = new List<T>(collection);
		}

		#endregion

		#region IList impl

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(int index, T item)
		{
			this.OnChanging();

			this.OnBeforeItemAdded(item, index);

			this.list.Insert(index, item);

			this.OnItemAdded(item, index);

			this.OnChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAt(int index)
		{
			this.OnChanging();

			// The item is read before removal so the events can carry it.
			T item = this[index];

			this.OnBeforeItemRemoved(item, index);

			this.list.RemoveAt(index);

			this.OnItemRemoved(item, index);

			this.OnChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int IndexOf(T item)
		{
			return this.list.IndexOf(item);
		}

		public T this[int index]
		{
			get
			{
				return this.list[index];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.OnChanging();

				// A set raises Added for the new value before Removed for the old one, both at the
				// same index, so a SafeEnumerator at or past that index goes up one and back down.
				// Example: at 3, setting index 1 moves it to 4, then back to 3.
				T oldItem = this[index];

				this.OnBeforeItemAdded(value, index);
				this.OnBeforeItemRemoved(oldItem, index);

				this.list[index] = value;

				this.OnItemAdded(value, index);
				this.OnItemRemoved(oldItem, index);

				this.OnChanged();
			}
		}

		#endregion

		#region ICollection impl

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(T item)
		{
			// Appending is an Insert at Count, so Add raises the same events with the new item's
			// index.
			this.Insert(this.Count, item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			// Removing from the back keeps the indices of the remaining items fixed; each item
			// gets its own full set of events, and an empty list raises none.
			for (int i = this.Count - 1; i >= 0; --i)
				this.RemoveAt(i);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(T[] array, int arrayIndex)
		{
			this.list.CopyTo(array, arrayIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(T item)
		{
			return this.list.Contains(item);
		}

		/// <summary>
		/// Removes the first occurrence through RemoveAt, with its events; false when the item is
		/// not in the list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Remove(T item)
		{
			// Only the first equal item goes; later duplicates stay.
			int index = this.IndexOf(item);
			if (index < 0)
				return false;

			this.RemoveAt(index);
			return true;
		}

		public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.list.Count; } }

		#endregion


		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemAdded(T item, int index)
		{
			base.OnItemAdded(item, index);
			// Unlike Changing and Changed, the item events are not gated by raiseChange.
			if (this.itemAddedEvent != null)
				this.itemAddedEvent(new IndexedListItemArgs<T>(item, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemRemoved(T item, int index)
		{
			base.OnItemRemoved(item, index);
			if (this.itemRemovedEvent != null)
				this.itemRemovedEvent(new IndexedListItemArgs<T>(item, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnBeforeItemAdded(T item, int index)
		{
			base.OnBeforeItemAdded(item, index);
			if (this.beforeItemAddedEvent != null)
				this.beforeItemAddedEvent(new IndexedListItemArgs<T>(item, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnBeforeItemRemoved(T item, int index)
		{
			base.OnBeforeItemRemoved(item, index);
			if (this.beforeItemRemovedEvent != null)
				this.beforeItemRemovedEvent(new IndexedListItemArgs<T>(item, index));
		}

		/// <summary>
		/// Changing and Changed carry no arguments; they are raised only while raiseChange is true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanging()
		{
			if (this.changingEvent != null && this.raiseChange)
				this.changingEvent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanged()
		{
			if (this.changedEvent != null && this.raiseChange)
				this.changedEvent();
		}

		public event IndexedListItemDelegate<T> ItemAdded { [MethodImpl(MethodImplOptions.NoInlining)] add { this.itemAddedEvent += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.itemAddedEvent -= value; } }
		public event IndexedListItemDelegate<T> ItemRemoved { [MethodImpl(MethodImplOptions.NoInlining)] add { this.itemRemovedEvent += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.itemRemovedEvent -= value; } }
		public event IndexedListItemDelegate<T> BeforeItemAdded { [MethodImpl(MethodImplOptions.NoInlining)] add { this.beforeItemAddedEvent += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.beforeItemAddedEvent -= value; } }
		public event IndexedListItemDelegate<T> BeforeItemRemoved { [MethodImpl(MethodImplOptions.NoInlining)] add { this.beforeItemRemovedEvent += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.beforeItemRemovedEvent -= value; } }
		public event Action Changing { [MethodImpl(MethodImplOptions.NoInlining)] add { this.changingEvent += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.changingEvent -= value; } }
		public event Action Changed { [MethodImpl(MethodImplOptions.NoInlining)] add { this.changedEvent += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.changedEvent -= value; } }


		bool ICollection<T>.IsReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }

		/// <summary>
		/// The list may change while it is enumerated: the enumerator follows inserts and removals
		/// until it is disposed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator<T> GetEnumerator()
		{
			return new SafeEnumerator(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#region IList impl

		bool IList.IsReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IList.Insert(int index, object value)
		{
			this.Insert(index, (T)value);
		}

		bool IList.IsFixedSize { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		int IList.Add(object value)
		{
			this.Add((T)value);
			// The appended item is last, so Count - 1 is its index.
			return this.Count - 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IList.Contains(object value)
		{
			return this.Contains((T)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		int IList.IndexOf(object value)
		{
			return this.IndexOf((T)value);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IList.Remove(object value)
		{
			this.Remove((T)value);
		}

		object IList.this[int index] { get { return this[index]; } [MethodImpl(MethodImplOptions.NoInlining)] set { this[index] = (T)value; } }

		#endregion

		#region ICollection impl

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollection.CopyTo(Array array, int index)
		{
			this.list.CopyTo(array as T[], index);
		}

		/// <summary>
		/// The wrapped list serves as the lock object.
		/// </summary>
		object ICollection.SyncRoot { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.list; } }

		bool ICollection.IsSynchronized { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }

		#endregion

		static IndexedListItemArgs<T> _forceInstance;
	}

	/// <summary>
	/// Carries the item an event is about and its index; for removals this is the index it held
	/// before removal.
	/// </summary>
	public struct IndexedListItemArgs<T>
	{
		public T Item;

		public int Index;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IndexedListItemArgs(T item, int index)
			: this()
		{
			this.Item = item;
			this.Index = index;
		}

	}
}
