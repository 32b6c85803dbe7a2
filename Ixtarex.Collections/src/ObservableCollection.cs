using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	/// <summary>
	/// A collection that provides notifications when items get added, removed, or when the whole list is refreshed.
	/// </summary>
	public class ObservableCollection<T>
	{
		private ICollectionObserver<T> observer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableCollection()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableCollection(ICollectionObserver<T> observer)
			: this()
		{
			this.observer = observer;
		}

		/// <summary>
		/// These hooks hand the item and its index on to the observer, if one was given;
		/// subclasses override them and call them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemAdded(T item, int index)
		{
			if (this.observer != null)
				this.observer.OnItemAdded(this, item, index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemRemoved(T item, int index)
		{
			if (this.observer != null)
				this.observer.OnItemRemoved(this, item, index);
		}

		/// <summary>
		/// The Before hooks run ahead of the change, so overrides still see the collection in its
		/// prior state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnBeforeItemAdded(T item, int index)
		{
			if (this.observer != null)
				this.observer.OnBeforeItemAdded(this, item, index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnBeforeItemRemoved(T item, int index)
		{
			if (this.observer != null)
				this.observer.OnBeforeItemRemoved(this, item, index);
		}
	}
}
