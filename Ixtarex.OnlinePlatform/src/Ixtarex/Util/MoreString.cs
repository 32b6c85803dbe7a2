namespace Ixtarex.Util {
    /// <summary>
    /// Contains extension methods for strings.
    /// </summary>
    public static class MoreString
    {
        /// <summary>
        /// The string itself, or null when it is null or empty.
        /// </summary>
        public static string ValueOrDefault(this string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// string.IsNullOrWhiteSpace as an extension.
        /// </summary>
        public static bool NullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
