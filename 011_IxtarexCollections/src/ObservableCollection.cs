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
		/// These hooks do nothing here; subclasses override them to learn the item and the index it
		/// was added at.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemAdded(T item, int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemRemoved(T item, int index)
		{
		}

		/// <summary>
		/// The Before hooks run ahead of the change, so overrides still see the collection in its
		/// prior state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnBeforeItemAdded(T item, int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnBeforeItemRemoved(T item, int index)
		{
		}
	}
}
