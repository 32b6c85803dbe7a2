using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Util {
    /// <summary>
    /// Contains extension methods for reading Json.NET tokens.
    /// </summary>
    public static class MoreJson
    {
        /// <summary>
        /// The value under key as a T; the default value when the token is not an object, the key
        /// is missing or its value is null.
        /// </summary>
        public static T GetAsOrDefault<T>(this JToken token, string key, T defaultValue = default(T))
        {
            var value = (token as JObject)?[key];
            return value == null || value.Type == JTokenType.Null ? defaultValue : value.ToObject<T>();
        }

        /// <summary>
        /// The object (an anonymous one too) as a JSON object, each public member a property.
        /// </summary>
        public static JObject ToJObject(this object value)
        {
            return JObject.FromObject(value);
        }

        /// <summary>
        /// The token's value as a string; null for a missing or null token.
        /// </summary>
        public static string Str(this JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? null : (string)token;
        }

        /// <summary>
        /// A dictionary of the object's properties, each value the object select picks, read as
        /// the dictionary's value type.
        /// </summary>
        public static TDictionary ConvertToDictionary<TDictionary>(this JObject obj, Func<KeyValuePair<string, JToken>, JObject> select)
            where TDictionary : System.Collections.IDictionary, new()
        {
            var dictionary = new TDictionary();
            var valueType = typeof(TDictionary).GetGenericArguments()[1];
            foreach (var property in obj)
            {
                var value = select(property);
                dictionary[property.Key] = value == null ? null : value.ToObject(valueType);
            }
            return dictionary;
        }

        /// <summary>
        /// Every element as its string form.
        /// </summary>
        public static string[] ToStringArray(this JArray array)
        {
            return array.Select(x => x.Type == JTokenType.Null ? null : x.ToString()).ToArray();
        }

        /// <summary>
        /// Every element as a T, through converter when one is given.
        /// </summary>
        public static List<T> ConvertToList<T>(this JArray array, Func<JToken, T> converter = null)
        {
            return array.Select(x => converter == null ? x.ToObject<T>() : converter(x)).ToList();
        }
    }
}
