using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The engine's trace of its own steps (a world starting, stopping, taking or letting go of
    /// its native object), written to the log: a message at the info level, a trace at the debug
    /// level.
    /// </summary>
    internal static class InfoTrace
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Message(string message)
        {
            Log.Info(message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Trace(string message)
        {
            Log.Debug(message);
        }
    }
}
