using System;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Values as the services' paths carry them.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// The value escaped twice for a path segment ("a/b" gives "a%252Fb"), so it stays one
        /// segment once the server has unescaped the path.
        /// </summary>
        public static string DoubleEncode(string value)
        {
            return Uri.EscapeDataString(Uri.EscapeDataString(value));
        }
    }
}
