using System.Linq;

namespace UserInterface.Bridges
{
    /// <summary>
    /// Text helpers the screens share.
    /// </summary>
    public static class CommonBridge
    {
        /// <summary>
        /// The words of the text (split at underscores and spaces), each capitalized and joined:
        /// "EPIC_OUTFIT" gives "EpicOutfit".
        /// </summary>
        public static string UpperCamelCase(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return string.Concat(text.Split('_', ' ').Where(word => word.Length > 0).Select(word => char.ToUpperInvariant(word[0]) + word.Substring(1).ToLowerInvariant()));
        }
    }
}
