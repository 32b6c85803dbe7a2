using Ixtarex.OnlinePlatform.Util;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Base for observable collections. Property changes of elements go through
	/// CollectionElementPropertyChanged, separate from PropertyChanged on the collection itself.
	/// </summary>
	public class SynchronizableCollectionBase : ISynchronizableCollection, INotifyCollectionOrPropertyChanged, INotifyCollectionChanged, INotifyPropertyChanged
	{
		private event NotifyCollectionChangedEventHandler collectionChangedSync
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		/// <summary>
		/// This explicit implementation is reachable only through an ISynchronizableCollection
		/// reference. It is a different member from the public CollectionChanged.
		/// </summary>
		event NotifyCollectionChangedEventHandler ISynchronizableCollection.CollectionChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event PropertyChangedEventHandler CollectionElementPropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		/// <summary>
		/// Virtual so derived collections can react to element changes;
		/// SynchronizationFriendlyDictionary overrides it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnCollectionElementPropertyChanged(object element, PropertyChangedEventArgs args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizableCollectionBase()
		{
		}

		private NotifyCollectionChangedEventHandler collectionChangedSyncHandler;
		private NotifyCollectionChangedEventHandler collectionChangedHandler;
		private PropertyChangedEventHandler collectionElementPropertyChangedHandler;
		private PropertyChangedEventHandler propertyChangedHandler;
	}
}
