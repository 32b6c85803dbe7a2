using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Helpers for values the native engine hands back.
    /// </summary>
    public static class NativeUtils
    {
        /// <summary>
        /// The native engine's zero-terminated string at that address; null for none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PtrToString(IntPtr ptr)
        {
            return Marshal.PtrToStringAnsi(ptr);
        }
    }
}
