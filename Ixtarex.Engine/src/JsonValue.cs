using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// JSON text read into values.
	/// </summary>
	public static class JsonValue
	{
		/// <summary>
		/// The value the JSON text holds, as T.
		/// </summary>
		public static T Deserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		/// <summary>
		/// Whether that field of the object is missing or null.
		/// </summary>
		public static bool IsNull(this JToken token, string key)
		{
			var value = token[key];
			return value == null || value.Type == JTokenType.Null;
		}

		/// <summary>
		/// The value of that field of an object, as T; the default of T when the token is no
		/// object, or the field is missing or of another kind.
		/// </summary>
		public static T SafeValue<T>(this JToken token, string key)
		{
			var value = (token as JObject)?[key];
			if (value == null || value.Type == JTokenType.Null)
				return default(T);
			try
			{
				return value.ToObject<T>();
			}
			catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException || e is ArgumentException)
			{
				return default(T);
			}
		}
	}
}
