using System.Collections.Specialized;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The collection-changed notification that synchronization listens to, apart from the public one.
	/// </summary>
	public interface ISynchronizableCollection
	{
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}
}
