using System.Collections.Generic;

namespace UserInterface.Utilities
{
	/// <summary>
	/// IEventParams kept by name; a second AddParam of a name replaces its value.
	/// </summary>
	public class Parameters : Dictionary<string, object>, IEventParams
	{
		public void AddParam(string key, object value)
		{
			this[key] = value;
		}
	}
}
