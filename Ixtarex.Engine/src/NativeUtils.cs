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

        /// <summary>
        /// The render system's vertical texture coordinate direction: 1 or -1.
        /// </summary>
        public static float nativeTexCoordConvention
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return RenderInfo_GetTexCoordConvention(); }
        }

        /// <summary>
        /// The render context the render system draws in now; what is kept per context (render
        /// target sizes) is found under it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPtr RenderSystemGetActiveContext()
        {
            return NativeUtils_RenderSystemGetActiveContext();
        }

        [DllImport("__Internal", EntryPoint = "RenderInfo_GetTexCoordConvention", CallingConvention = CallingConvention.Cdecl)]
        private static extern float RenderInfo_GetTexCoordConvention();

        [DllImport("__Internal", EntryPoint = "NativeUtils_RenderSystemGetActiveContext", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NativeUtils_RenderSystemGetActiveContext();
    }
}
