using System.IO;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Has no state, and constructing it has no side effects.
    /// </summary>
    public class SequenceFileManager : ISequenceFileManager
    {
        public SequenceFileManager()
        {
        }

        /// <summary>
        /// Opens the file at <paramref name="path"/> for reading.
        /// </summary>
        public Stream GetFileStreamRead(string path)
        {
            return File.OpenRead(path);
        }
    }
}
