using System.Text;

namespace Ixtarex.Util
{
    /// <summary>
    /// Shared string values: the empty string and the UTF-8 encoding (written without a byte-order
    /// mark).
    /// </summary>
    public static class Strings
    {
        public static readonly string Empty = string.Empty;
        public static readonly Encoding utf8 = new UTF8Encoding(false);
    }
}
