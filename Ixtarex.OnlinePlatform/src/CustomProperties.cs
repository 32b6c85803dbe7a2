/*
 * A string-keyed property bag that stores every value as its string conversion and raises
 * PropertyChanged with the name "Values" after each change. Add overwrites an existing key, while
 * AddIfNotExists leaves it untouched and raises nothing. Both reject null or whitespace keys, null
 * values, and values whose ConvertTo<string>().ValueOrDefault() gives null. A serialization-only
 * setter swaps in a whole dictionary, and enumeration yields the current pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
	public partial class CustomProperties : IEnumerable<KeyValuePair<string, object>>, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Backing delegate for PropertyChanged; add and remove lock on this so concurrent
		/// subscriptions don't overwrite each other.
		/// </summary>
		private PropertyChangedEventHandler propertyChanged;

		public event PropertyChangedEventHandler PropertyChanged
		{
			add { lock (this) { propertyChanged += value; } }
			remove { lock (this) { propertyChanged -= value; } }
		}

		protected void OnPropertyChanged(string propertyName)
		{
			// Copying to a local keeps the null check and the call on the same delegate even if a
			// handler is removed in between.
			var h = propertyChanged;
			if(h != null)
				h(this, new PropertyChangedEventArgs(propertyName));
		}

		private Dictionary<string, object> _customProperties = new Dictionary<string, object>();

		[Serialize]
		private Dictionary<string, object> customProperties
		{
			set
			{
				// A null or empty incoming dictionary keeps the current one and raises no event.
				if(value != null && value.Count > 0)
				{
					_customProperties = value;
					OnPropertyChanged("Values");
				}
			}
		}

		public void Add(string key, object value)
		{
			if(key.NullOrWhiteSpace())
				throw new ArgumentException("The key can't be null or whitespace");
			if(value == null)
				throw new ArgumentException("The value can't be null");
			// The stored object becomes the string conversion; a null result means the conversion
			// failed.
			value = value.ConvertTo<string>().ValueOrDefault();
			if(value == null)
				throw new ArgumentException("The value must be convertible to string");

			_customProperties[key] = value;
			OnPropertyChanged("Values");
		}

		public void AddIfNotExists(string key, object value)
		{
			if(key.NullOrWhiteSpace())
				throw new ArgumentException("The key can't be null or whitespace");
			if(value == null)
				throw new ArgumentException("The value can't be null");
			value = value.ConvertTo<string>().ValueOrDefault();
			if(value == null)
				throw new ArgumentException("The value must be convertible to string");
			// An existing key returns early, so neither the value changes nor the event fires.
			if(_customProperties.ContainsKey(key))
				return;

			_customProperties.Add(key, value);
			OnPropertyChanged("Values");
		}

		#region enumerator

		/// <summary>
		/// Yields new pairs from the live dictionary, so changing it during enumeration makes the
		/// dictionary enumerator throw.
		/// </summary>
		IEnumerator<KeyValuePair<string, object>> enumerator()
		{
			using(var i = _customProperties.GetEnumerator())
			{
				while(i.MoveNext())
				{
					yield return new KeyValuePair<string, object>(i.Current.Key, i.Current.Value);
				}
			}
		}

		IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
		{
			return enumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return enumerator();
		}

		#endregion
	}
}
