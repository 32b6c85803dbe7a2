using System.IO;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The text of a file opened for reading (LocalizationFormatterComponent.OpenTextReader): read
    /// whole with ReadToEnd, then closed.
    /// </summary>
    public class AsyncTextReader : StreamReader
    {
        public AsyncTextReader(Stream stream)
            : base(stream)
        {
        }
    }
}
