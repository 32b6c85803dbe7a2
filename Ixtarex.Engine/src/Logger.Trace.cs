namespace Ixtarex.Engine
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Trace logging on the engine's Logger (Logger is not partial, so the member stands beside
    /// it).
    /// </summary>
    public static class LoggerTrace
    {
        extension(Logger)
        {
            /// <summary>
            /// Logs a trace of the program's steps, at the debug level, as Log.Debug does.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void Trace(string message)
            {
                Ixtarex.Log.Debug(message);
            }
        }
    }
}
