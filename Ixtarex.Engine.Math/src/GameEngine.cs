using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The engine's clock, read by scripts to stamp events.
    /// </summary>
    public static class GameEngine
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>
        /// Seconds since the engine started.
        /// </summary>
        public static float Time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }
}
