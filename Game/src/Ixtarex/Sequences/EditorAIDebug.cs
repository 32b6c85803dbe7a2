using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Reports of the AI's behaviour-tree blocks, written to the log.
    /// </summary>
    static class EditorAIDebug
    {
        /// <summary>
        /// Adds an error entry to the log, from the calling block's file, member and line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Error(string message,
                                 [CallerFilePath] string file = "",
                                 [CallerMemberName] string member = "",
                                 [CallerLineNumber] int line = 0)
        {
            Ixtarex.Log.Error(message, null, null, null, file, member, line);
        }
    }
}
