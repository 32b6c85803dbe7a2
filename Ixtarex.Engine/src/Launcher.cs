using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The program's launcher, as the engine's code asks after it.
    /// </summary>
    public static class Launcher
    {
        /// <summary>
        /// True when the launcher's development lines are written: the log takes debug entries.
        /// </summary>
        public static bool Log
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return global::Ixtarex.Log.IsDebugEnabled(null); }
        }
    }
}
