using System.Collections.Specialized;
using System.ComponentModel;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A collection that reports changes of its contents and of its elements' properties.
	/// </summary>
	public interface INotifyCollectionOrPropertyChanged : INotifyCollectionChanged, INotifyPropertyChanged
	{
		event PropertyChangedEventHandler CollectionElementPropertyChanged;
	}
}
