using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Util
{
    /// <summary>
    /// The platform's views as the engine knows them, and its log.
    /// </summary>
    public static class Platform
    {
        [DllImport("__Internal", EntryPoint = "Platform_GetMainViewHandle", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Platform_GetMainViewHandle();

        /// <summary>
        /// The native handle of the view the game is shown in.
        /// </summary>
        public static IntPtr MainViewHandle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Platform_GetMainViewHandle(); }
        }

        /// <summary>
        /// A line of the platform's log: an info line of the engine's Log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string message)
        {
            global::Ixtarex.Log.Info(message);
        }

        /// <summary>
        /// A warning line of the platform's log: a warning of the engine's Log, in the category
        /// <paramref name="category"/>, with the object it is about.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogWarning(object sender, string category, string message)
        {
            global::Ixtarex.Log.Warning(message, category, sender);
        }
    }
}
