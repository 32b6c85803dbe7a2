using System;
using System.Collections.Generic;
using System.IO;

namespace Ixtarex.Engine.UI.Flash
{
    /// <summary>
    /// Keeps the Flash log test of the movie loaded last: the log lines that a recorded session of
    /// that movie wrote, read from the data file named as the movie with the ".flashlog" extension,
    /// for a session to be checked against.
    /// </summary>
    public static class RecorderController
    {
        /// <summary>
        /// The lines of the movie's Flash log test; none when the movie has no such file.
        /// </summary>
        public static IList<string> FlashLogTest { get; private set; } = Array.Empty<string>();

        public static void LoadFlashLogTest(SWFFile swfFile)
        {
            string log = GameApplication.FindDataFile(Path.ChangeExtension(swfFile.filename ?? string.Empty, ".flashlog"));
            FlashLogTest = log != null ? File.ReadAllLines(log) : Array.Empty<string>();
        }
    }
}
