namespace Ixtarex.Engine
{
	using System;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Base class of a data list that responds to changes with events.
	/// </summary>
	public class ObservableComponentCollection
	{
		/// <summary>
		/// This is null when built with the parameterless constructor. Added items are then given a
		/// null parent, the same value removal passes.
		/// </summary>
		private IComponentCollectionObserver observer = null;

		/// <summary>
		/// The observer given at construction, told of each change by the list; null when none was
		/// given.
		/// </summary>
		protected IComponentCollectionObserver Observer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.observer; }
		}

		/// <summary>
		/// Explicity empty constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableComponentCollection() { }

		/// <summary>
		/// Constructs a new instance that will report changes to the Component specified.
		/// </summary>
		/// <param name="observer">The observer that will receive change notifications.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableComponentCollection(IComponentCollectionObserver observer)
		{
			this.observer = observer;
		}

		/// <summary>
		/// The item has been added to the collection.
		/// </summary>
		/// <remarks>
		/// The item has been added, must set parent.
		/// </remarks>
		/// <param name="item">An added item.</param>
		/// <param name="index">The array index of added item.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemAdded(Component item, Int32 index)
		{
			// The list overrides call base, so the component gets its parent as part of the added
			// step.
			item.OnNotifyParent(this.observer);
		}

		/// <summary>
		/// The item have been removed from the collection.
		/// </summary>
		/// <remarks>
		/// The item has been removed, must clear parent.
		/// </remarks>
		/// <param name="item">A removed item.</param>
		/// <param name="index">The array index of removed item.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemRemoved(Component item, Int32 index)
		{
			// Overrides must keep calling base, or the component is never told that it has left
			// this collection's observer.
			item.OnNotifyParent(null);
		}

		/// <summary>
		/// Previous step before item has been added to the collection.
		/// </summary>
		/// <param name="item">A item to add.</param>
		/// <param name="index">Desire array index to add at.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnBeforeItemAdded(Component item, Int32 index)
		{
		}

		/// <summary>
		/// Previous step before item will be removed from the collection.
		/// </summary>
		/// <param name="item">A item to remove.</param>
		/// <param name="index">The array index of the item to remove.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnBeforeItemRemoved(Component item, Int32 index)
		{
		}
	}

	/// <summary>
	/// Told by an observable component list of each item it adds or removes, before and after the change.
	/// </summary>
	public interface IComponentCollectionObserver
	{
		void OnBeforeItemAdded(ObservableComponentCollection sender, Component item, int index);

		void OnItemAdded(ObservableComponentCollection sender, Component item, int index);

		void OnBeforeItemRemoved(ObservableComponentCollection sender, Component item, int index);

		void OnItemRemoved(ObservableComponentCollection sender, Component item, int index);
	}
}
