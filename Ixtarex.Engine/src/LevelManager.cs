using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The levels that the worlds of the application have loaded.
    /// </summary>
    public static class LevelManager
    {
        /// <summary>
        /// The levels loaded so far; 0 before the first load.
        /// </summary>
        public static int LevelCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
    }
}
