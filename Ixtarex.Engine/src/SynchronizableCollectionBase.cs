/*
 * Raises collection, property and element-property notifications through four private delegate
 * fields, each behind an event with explicit add and remove accessors. Subscribers through
 * ISynchronizableCollection land on a handler separate from the public CollectionChanged, and
 * OnCollectionChanged calls that handler first. Helpers that change the element count report
 * Count, and changes inside an element are forwarded with an empty property name.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class SynchronizableCollectionBase : ISynchronizableCollection, INotifyCollectionOrPropertyChanged, INotifyCollectionChanged, INotifyPropertyChanged
	{
		/// <summary>
		/// Private hop: the explicit ISynchronizableCollection event adds to this one, which adds
		/// to collectionChangedSyncHandler, keeping interface subscribers apart from public ones.
		/// </summary>
		private event NotifyCollectionChangedEventHandler collectionChangedSync
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				// += on a null field yields just the new handler, and -= of a handler never added
				// leaves the field as it was.
				collectionChangedSyncHandler += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				collectionChangedSyncHandler -= value;
			}
		}

		/// <summary>
		/// Reachable only through an ISynchronizableCollection reference; subscribing through the
		/// class type, or as INotifyCollectionChanged, reaches the public CollectionChanged
		/// instead.
		/// </summary>
		event NotifyCollectionChangedEventHandler ISynchronizableCollection.CollectionChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				collectionChangedSync += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				collectionChangedSync -= value;
			}
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				collectionChangedHandler += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				collectionChangedHandler -= value;
			}
		}

		public event PropertyChangedEventHandler CollectionElementPropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				collectionElementPropertyChangedHandler += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				collectionElementPropertyChangedHandler -= value;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				propertyChangedHandler += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				propertyChangedHandler -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnCollectionElementPropertyChanged(object element, PropertyChangedEventArgs args)
		{
			// ?.Invoke reads the field once, so with no subscribers nothing is raised and nothing
			// throws; here the element, not the collection, is the sender.
			collectionElementPropertyChangedHandler?.Invoke(element, args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			propertyChangedHandler?.Invoke(this, args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
			OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
		{
			// Sync subscribers go first; if one of them throws, the public handlers are not called
			// for that change.
			collectionChangedSyncHandler?.Invoke(this, args);
			collectionChangedHandler?.Invoke(this, args);
		}

		/// <summary>
		/// Set by the derived collection from its element type: whether elements report their own
		/// property or collection changes.
		/// </summary>
		protected bool ElementsImplementINotifyPropertyChanged { get; set; }
		protected bool ElementsImplementINotifyCollectionChanged { get; set; }

		/// <summary>
		/// The element count changed: Count is reported as a changed property.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InstanceAdded(object item)
		{
			// Each add and remove helper raises one PropertyChanged for Count whatever it is
			// given, so adding a range of five elements gives one notification, not five.
			OnPropertyChanged("Count");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InstanceAddedRange(IEnumerable items)
		{
			OnPropertyChanged("Count");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InstanceRemoved()
		{
			OnPropertyChanged("Count");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InstanceRemoved(object item)
		{
			OnPropertyChanged("Count");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InstanceRemovedRange(IEnumerable items)
		{
			OnPropertyChanged("Count");
		}

		/// <summary>
		/// An element raised PropertyChanged: passed on as CollectionElementPropertyChanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InstancePropertyChanged(object element)
		{
			// An empty property name is the usual PropertyChanged way of saying any property may
			// have changed.
			OnCollectionElementPropertyChanged(element, new PropertyChangedEventArgs(string.Empty));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizableCollectionBase()
		{
		}

		/// <summary>
		/// Backing delegates for the four events; each is null until a handler is added and returns
		/// to null once the last one is removed.
		/// </summary>
		private NotifyCollectionChangedEventHandler collectionChangedSyncHandler;
		private NotifyCollectionChangedEventHandler collectionChangedHandler;
		private PropertyChangedEventHandler collectionElementPropertyChangedHandler;
		private PropertyChangedEventHandler propertyChangedHandler;
	}
}
