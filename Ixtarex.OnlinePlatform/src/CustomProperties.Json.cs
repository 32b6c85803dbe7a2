using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	public partial class CustomProperties
	{
		/// <summary>
		/// Takes every property of other, replacing values under the same key; a null or empty
		/// other changes nothing.
		/// </summary>
		public void Merge(CustomProperties other)
		{
			if (other == null || other._customProperties.Count == 0)
				return;
			foreach (var pair in other._customProperties)
				_customProperties[pair.Key] = pair.Value;
			OnPropertyChanged("Values");
		}

		/// <summary>
		/// The properties as the filler ICustomPropertiesConverter writes: one JProperty a key, in
		/// the set's order.
		/// </summary>
		public static implicit operator Action<LinkedList<JProperty>>(CustomProperties customProperties)
		{
			return properties =>
			{
				if (customProperties == null)
					return;
				foreach (var pair in customProperties._customProperties)
					properties.AddLast(new JProperty(pair.Key, pair.Value == null ? JValue.CreateNull() : JToken.FromObject(pair.Value)));
			};
		}
	}
}
