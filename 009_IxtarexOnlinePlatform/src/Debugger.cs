using System;
using System.Runtime.CompilerServices;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The online classes' trace: a message of the type it is about and the method it comes from,
    /// logged as information (Info is its one level) in the category of that type.
    /// </summary>
    public static class Debugger
    {
        public enum Level
        {
            Info,
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(Level level, Type type, string method, string message)
        {
            global::Ixtarex.Log.AddEntry(LogLevel.Info, message, type.Name, member: method);
        }
    }
}
