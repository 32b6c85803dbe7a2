using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Helpers for the elements read from a file: a keyed entry kept once, an attribute's text.
	/// </summary>
	public static class Element
	{
		/// <summary>
		/// The entry of the key: the one already there, else the value, added under the key.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static TValue TryAdd<TKey, TValue> (IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			TValue existing;
			if (dictionary.TryGetValue (key, out existing))
				return existing;
			dictionary.Add (key, value);
			return value;
		}

		/// <summary>
		/// The text of the element's attribute of that name; null when it has none.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public static string GetAttributeValueString (this XElement element, string name)
		{
			XAttribute attribute = element.Attribute (name);
			return attribute != null ? attribute.Value : null;
		}
	}
}
