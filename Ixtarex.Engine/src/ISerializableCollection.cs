using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A collection that BitStream fills back from the list of its elements.
	/// </summary>
	public interface ISerializableCollection
	{
		void SerializeFromList(List<object> list);
	}
}
