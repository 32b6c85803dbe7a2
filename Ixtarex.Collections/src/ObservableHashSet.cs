/*
 * Wraps a hash set and raises events as members come and go: Changing before a change, ItemAdded
 * or ItemRemoved for each item, and Changed after, each with the sender given at construction.
 * Removals raise ItemRemoved while the item is still in the set, before it is taken out.
 * ExceptWith and IntersectWith take shortcuts when either side has one item, and copy the set with
 * ToList before removing, so the loop does not enumerate a set it changes. The public Add raises
 * nothing, while Add through ICollection raises events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	/// <summary>
	/// A set that provides notifications when items get added, removed, or when the whole list is refreshed.
	/// </summary>
	public partial class ObservableHashSet<T> : ISet<T>
	{
		private CollectionItemEventHandler<T> itemAddedEvent;
		private CollectionItemEventHandler<T> itemRemovedEvent;

		/// <summary>
		/// Passed as the sender of every event; null when the parameterless constructor is used.
		/// </summary>
		private object sender;

		/// <summary>
		/// All four raisers check this flag as well as a handler; while it is false no event is
		/// raised.
		/// </summary>
		private bool raiseChange = true;
		private EventHandler changingEvent;
		private EventHandler changedEvent;

		private HashSet<T> set;

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableHashSet()
		{
			this.set = new HashSet<T>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableHashSet(object sender)
			: this()
		{
			this.sender = sender;
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReplaceWith(T item)
		{
			this.OnChanging();

			IEnumerable<T> itemsToRemove = this.Except(new T[] { item });

			// The copy is taken before the Clear. Example: {A, B} replaced with C raises
			// ItemRemoved for A and B, then ItemAdded for C.
			HashSet<T> hashSet = new HashSet<T>(itemsToRemove);
			if (this.set.Contains(item))
				hashSet.Add(item);

			foreach (var i in hashSet)
				this.OnItemRemoved(i);

			this.set.Clear();

			if (!itemsToRemove.Contains(item))
				this.OnItemAdded(item);
			this.set.Add(item);

			this.OnChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReplaceWith(IEnumerable<T> items)
		{
			this.OnChanging();

			// Copied into a set before Clear empties the wrapped set. Example: {A, B} replaced
			// with [B, C] raises ItemRemoved for A, then ItemAdded for B and C, since Clear also
			// removed B.
			HashSet<T> itemsToRemove = new HashSet<T>(this.Except(items));
			foreach (var i in itemsToRemove)
				this.OnItemRemoved(i);
			this.set.Clear();

			foreach (var i in items)
			{
				// An item listed twice in items raises ItemAdded once: on its second turn Contains
				// already finds it.
				if (!this.Contains(i))
					this.OnItemAdded(i);
				this.Add(i);
			}

			this.OnChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ExceptWith(IEnumerable<T> other)
		{
			// With one member, Clear does the work, raising Changing, ItemRemoved and Changed, and
			// it runs only when other holds that member.
			if (this.Count == 1)
			{
				if (other.Contains(this.Single()))
					this.Clear();
				return;
			}

			// When other has a single item that the set lacks, nothing is removed and the method
			// returns without raising events.
			if (other.Count() == 1)
			{
				if (!this.Contains(other.Single()))
					return;
			}

			this.OnChanging();

			// ToList takes a copy, so removing from the wrapped set inside the loop does not
			// disturb the enumeration.
			foreach (var i in this.ToList())
			{
				if (other.Contains(i))
				{
					this.OnItemRemoved(i);
					this.set.Remove(i);
				}
			}

			this.OnChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IntersectWith(IEnumerable<T> other)
		{
			if (this.Count == 1)
			{
				if (!other.Contains(this.Single()))
					this.Clear();
				return;
			}

			// A single item in other that the set lacks leaves nothing in common, so the whole set
			// is cleared, with Clear's events.
			if (other.Count() == 1)
			{
				if (!this.Contains(other.Single()))
				{
					this.Clear();
					return;
				}
			}

			this.OnChanging();

			foreach (var i in this.ToList())
				if (!other.Contains(i))
				{
					this.OnItemRemoved(i);
					this.set.Remove(i);
				}

			this.OnChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SymmetricExceptWith(IEnumerable<T> other)
		{
			// Each item of other is toggled: removed with ItemRemoved when present, added with
			// ItemAdded when not. Example: {A, B} with [B, C] becomes {A, C}.
			foreach (var i in other)
				if (this.Contains(i))
				{
					this.OnItemRemoved(i);
					this.set.Remove(i);
				}
				else
				{
					this.OnItemAdded(i);
					this.Add(i);
				}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnionWith(IEnumerable<T> other)
		{
			this.OnChanging();

			// HashSet.Add returns true only for a new item, so ItemAdded is raised once per
			// missing item, after it is in the set; Changing and Changed are raised even when
			// nothing is new.
			foreach (var i in other)
				if (this.set.Add(i))
					this.OnItemAdded(i);

			this.OnChanged();
		}

		/// <summary>
		/// Adds the item and raises no event: ReplaceWith and SymmetricExceptWith raise ItemAdded
		/// themselves around it. Add through ICollection to have the events raised.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Add(T item)
		{
			return this.set.Add(item);
		}

		/// <summary>
		/// Order is Changing, ItemRemoved, removal, Changed; an item not in the set raises nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Remove(T item)
		{
			if (!this.set.Contains(item))
				return false;

			this.OnChanging();
			this.OnItemRemoved(item);
			this.set.Remove(item);
			this.OnChanged();
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(T item)
		{
			return this.set.Contains(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsProperSubsetOf(IEnumerable<T> other)
		{
			return this.set.IsProperSubsetOf(other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsProperSupersetOf(IEnumerable<T> other)
		{
			return this.set.IsProperSupersetOf(other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsSubsetOf(IEnumerable<T> other)
		{
			return this.set.IsSubsetOf(other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsSupersetOf(IEnumerable<T> other)
		{
			return this.set.IsSupersetOf(other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Overlaps(IEnumerable<T> other)
		{
			return this.set.Overlaps(other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SetEquals(IEnumerable<T> other)
		{
			return this.set.SetEquals(other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator<T> GetEnumerator()
		{
			return this.set.GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollection<T>.Add(T item)
		{
			// Only a new item raises events, Changed and then ItemAdded.
			if (this.set.Add(item))
			{
				this.OnChanged();
				this.OnItemAdded(item);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			// An empty set returns at once without raising Changing or Changed.
			if (this.Any())
			{
				this.OnChanging();

				// Handlers see each item while it is still in the set; the loop enumerates the
				// live set, so a handler that adds or removes items here makes the next step of
				// the loop throw.
				foreach (var i in this)
					this.OnItemRemoved(i);

				this.set.Clear();

				this.OnChanged();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(T[] array, int arrayIndex)
		{
			this.set.CopyTo(array, arrayIndex);
		}

		public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.set.Count; } }

		bool ICollection<T>.IsReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemAdded(T item)
		{
			// Each call builds a new CollectionItemEventArgs carrying the item.
			if (this.itemAddedEvent != null && this.raiseChange)
				this.itemAddedEvent(this.sender, new CollectionItemEventArgs<T>(item));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemRemoved(T item)
		{
			if (this.itemRemovedEvent != null && this.raiseChange)
				this.itemRemovedEvent(this.sender, new CollectionItemEventArgs<T>(item));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanging()
		{
			if (this.changingEvent != null && this.raiseChange)
				this.changingEvent(this.sender, EventArgs.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanged()
		{
			if (this.changedEvent != null && this.raiseChange)
				this.changedEvent(this.sender, EventArgs.Empty);
		}

		/// <summary>
		/// The events store their handlers in the private fields that the On raisers read.
		/// </summary>
		public event CollectionItemEventHandler<T> ItemAdded { [MethodImpl(MethodImplOptions.NoInlining)] add { this.itemAddedEvent += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.itemAddedEvent -= value; } }
		public event CollectionItemEventHandler<T> ItemRemoved { [MethodImpl(MethodImplOptions.NoInlining)] add { this.itemRemovedEvent += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.itemRemovedEvent -= value; } }
		public event EventHandler Changing { [MethodImpl(MethodImplOptions.NoInlining)] add { this.changingEvent += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.changingEvent -= value; } }
		public event EventHandler Changed { [MethodImpl(MethodImplOptions.NoInlining)] add { this.changedEvent += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.changedEvent -= value; } }
	}
}
