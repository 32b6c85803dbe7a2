using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// A character's settings by name (template-set), such as the effect templates its foes show
    /// for it.
    /// </summary>
    public class CharacterConfig
    {
        /// <summary>
        /// The settings, by name.
        /// </summary>
        public Dictionary<string, string> Values { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The setting of that name; string.Empty when it is not set.
        /// </summary>
        public string GetString(string key)
        {
            string value;
            return Values != null && Values.TryGetValue(key, out value) && value != null ? value : string.Empty;
        }
    }
}
