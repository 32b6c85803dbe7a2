using System.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Checks on the strings players and games send to the services.
    /// </summary>
    public static class StringValidation
    {
        /// <summary>
        /// A custom property key is letters, digits and underscores; with enforceUnderscorePrefix
        /// it must also start with '_' ("_level" passes, "level" does not).
        /// </summary>
        public static bool ValidateCustomPropertyKey(string key, bool enforceUnderscorePrefix)
        {
            if (string.IsNullOrEmpty(key) || !key.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                return false;
            }
            return !enforceUnderscorePrefix || key[0] == '_';
        }
    }
}
