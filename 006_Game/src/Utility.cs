using System.Collections.Generic;
using System.Globalization;

namespace Game
{
    /// <summary>
    /// Text helpers of the game's data.
    /// </summary>
    public static class Utility
    {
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
    }
}
