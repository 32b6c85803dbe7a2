using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Text helpers of the game's data.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The number as the US writes it, in groups of three digits (1,234,567).
        /// </summary>
        public static string NumberFormatUSA(int number)
        {
            return number.ToString("N0", System.Globalization.CultureInfo.GetCultureInfo("en-US"));
        }

        /// <summary>
        /// A text of entries "key:value" separated by entrySeparator (e.g. "Gold:10;Gem:2" with ';'
        /// and ':') as a dictionary; empty entries are skipped, a value that is not an int throws.
        /// </summary>
        public static Dictionary<string, int> ParseIntDictionary(string text, char entrySeparator, char keyValueSeparator)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            if (string.IsNullOrEmpty(text))
                return result;
            foreach (string entry in text.Split(entrySeparator))
            {
                if (entry.Trim().Length == 0)
                    continue;
                string[] keyValue = entry.Split(keyValueSeparator);
                result[keyValue[0].Trim()] = int.Parse(keyValue[1].Trim(), CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// True when the token is a JSON object holding every one of the keys (e.g. a message's
        /// "from", "template", "date" and "data").
        /// </summary>
        public static bool ContainsAllKeys(JToken token, params string[] keys)
        {
            JObject obj = token as JObject;
            return obj != null && keys.All(key => obj[key] != null);
        }

        /// <summary>
        /// True when the token is missing or a JSON null.
        /// </summary>
        public static bool IsNullValue(this JToken token)
        {
            return token == null || token.Type == JTokenType.Null;
        }
    }
}
