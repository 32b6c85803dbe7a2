using System.Collections.Generic;

namespace Ixtarex.Engine.Collections
{
	/// <summary>
	/// Named string values (a link's attributes or properties).
	/// </summary>
	public class KeyValueSet : Dictionary<string, string>
	{
		/// <summary>
		/// Whether the key is there with a value that is not empty.
		/// </summary>
		public bool HasValueForKey(string key)
		{
			string value;
			return TryGetValue(key, out value) && !string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// Whether the key is there, with a value or not.
		/// </summary>
		public bool Contains(string key)
		{
			return ContainsKey(key);
		}

		/// <summary>
		/// Takes every value of the other set, over its own of the same key.
		/// </summary>
		public void CopyFrom(KeyValueSet other)
		{
			foreach (var pair in other)
				this[pair.Key] = pair.Value;
		}
	}
}
