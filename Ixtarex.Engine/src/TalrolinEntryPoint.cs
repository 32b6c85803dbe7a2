using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Entry points of the native engine's game side.
    /// </summary>
    public static class TalrolinEntryPoint
    {
        /// <summary>
        /// Lets the native engine reset the game movie's render targets before the menus draw.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TalrolinEntryPoint_resetGame")]
        public static extern void resetGame();
    }
}
