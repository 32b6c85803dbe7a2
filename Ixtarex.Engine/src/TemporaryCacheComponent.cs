/*
 * Holds values of any type by string key; setting a key again overwrites it, and removing an
 * absent key does nothing.
 */
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	[Component("Online Platform/Temporary Cache", false)]
	public class TemporaryCacheComponent : Component
	{
		public void SetData<T>( string key, T data )
		{
			dataMap[key] = data;
		}

		public void RemoveData( string key )
		{
			dataMap.Remove( key );
		}

		Dictionary<string, object> dataMap = new Dictionary<string, object>();
	}
}
