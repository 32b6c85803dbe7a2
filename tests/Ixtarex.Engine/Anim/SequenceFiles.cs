using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Tests
{
    static class SequenceFiles
    {
        /// <summary>
        /// The path of a sequence file kept beside these tests.
        /// </summary>
        public static string Path(string name, [CallerFilePath] string here = "")
        {
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(here), name);
        }
    }
}
