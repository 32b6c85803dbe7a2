using System.Collections.Generic;

namespace Ixtarex.Util.Configuration
{
	/// <summary>
	/// A map of a configuration file (YAML or JSON) from names to entries of one type.
	/// </summary>
	public class JsonConfigDictionary<T> : Dictionary<string, T>
	{
	}
}
