using System.Runtime.CompilerServices;
using Ixtarex.Logs;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The log system as the sockets name it: a message at a level of the engine's Log.
    /// </summary>
    public static class LogSystem
    {
        public const LogLevel Error = LogLevel.Error;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(LogLevel level, string message)
        {
            global::Ixtarex.Log.AddEntry(level, message);
        }
    }
}
