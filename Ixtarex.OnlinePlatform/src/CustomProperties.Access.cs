using System;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
	public partial class CustomProperties
	{
		/// <summary>
		/// Whether a property of that key is set.
		/// </summary>
		public bool ContainsKey(string key)
		{
			return key != null && _customProperties.ContainsKey(key);
		}

		/// <summary>
		/// The property of that key converted to T (invariant culture); false, with the default
		/// value, when it is not set.
		/// </summary>
		public bool GetValue<T>(string key, out T value)
		{
			object stored;
			if (key == null || !_customProperties.TryGetValue(key, out stored))
			{
				value = default(T);
				return false;
			}
			value = stored.ConvertTo<T>();
			return true;
		}

		/// <summary>
		/// Sets the property of that key (added when missing), stored in its string form.
		/// </summary>
		public void SetValue(string key, object value)
		{
			if (key.NullOrWhiteSpace())
				throw new ArgumentException("The key can't be null or whitespace");
			_customProperties[key] = value == null ? null : value.ConvertTo<string>();
			OnPropertyChanged("Values");
		}
	}
}
