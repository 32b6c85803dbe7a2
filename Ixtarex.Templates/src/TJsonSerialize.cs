using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Turns the plain data of <see cref="TMapper"/> into JSON tokens and back.
	/// </summary>
	public static class TJsonSerialize
	{
		/// <summary>
		/// Adds the token of the map to the parent under the name, and gives it.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="map">The map.</param>
		/// <returns>The token.</returns>
		public static JToken ToNode(string name, JObject parent, object map)
		{
			var token = ToToken(map);

			parent.Add(name, token);

			return token;
		}

		/// <summary>
		/// Gives the token of a map: dictionaries become objects, lists arrays, the rest values.
		/// </summary>
		public static JToken ToToken(object map)
		{
			if (map is IDictionary<string, object> dictionary)
			{
				return new JObject(dictionary.Select((pair) => new JProperty(pair.Key, ToToken(pair.Value))));
			}
			if (map is IList<object> list)
			{
				return new JArray(list.Select(ToToken));
			}

			return map == null ? JValue.CreateNull() : JToken.FromObject(map);
		}

		/// <summary>
		/// Gives the plain data of a token.
		/// </summary>
		public static object FromNode(JToken token)
		{
			if (token is JObject obj)
			{
				var dictionary = new Dictionary<string, object>();

				foreach (var property in obj.Properties())
				{
					dictionary[property.Name] = FromNode(property.Value);
				}

				return dictionary;
			}
			if (token is JArray array)
			{
				return array.Select(FromNode).ToList();
			}

			return (token as JValue)?.Value;
		}
	}
}
