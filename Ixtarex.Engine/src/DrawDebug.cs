/*
 * Declares native entry points for drawing debug shapes (points, lines, axis-aligned boxes,
 * circles, arrows and four-corner polygons) and a managed DrawDebug type whose static Draw methods
 * take the same shapes as Vector3 and Color values. The extern functions are looked up in the host
 * process itself ("__Internal") and use the C calling convention. Every vector, segment and colour
 * is passed to them as a pointer, and only lengths, radii and the fill flag travel by value. The
 * instance side holds a native handle, an autoDestroy flag and a disposed flag, and offers both an
 * explicit and a public Dispose.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Line3 = Ixtarex.Engine.Segment3;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Implements both IDisposable and INativeReference, so it can be disposed in a using block and
    /// exposes a native handle through the interface.
    /// </summary>
    public class DrawDebug : IDisposable, INativeReference
    {
        /// <summary>
        /// Takes only the handle of the native object, the same kind of IntPtr that the self field
        /// holds.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DrawDebug_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DrawDebug_Destruct(IntPtr self);

        /// <summary>
        /// Point and colour arrive as addresses, so the native side reads them from memory that has
        /// to stay valid for the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DrawDebug_DrawPoint")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DrawDebug_DrawPoint(IntPtr point, IntPtr color);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DrawDebug_DrawLine")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DrawDebug_DrawLine(IntPtr line, IntPtr color);

        /// <summary>
        /// Variant of DrawLine that takes the two end points as separate pointers instead of one
        /// segment pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DrawDebug_DrawLine0")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DrawDebug_DrawLine0(IntPtr start, IntPtr end, IntPtr color);

        /// <summary>
        /// Here the length travels as a plain float beside the start and direction pointers.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DrawDebug_DrawLine1")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DrawDebug_DrawLine1(IntPtr start, IntPtr dir, float length, IntPtr color);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DrawDebug_DrawAABB")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DrawDebug_DrawAABB(IntPtr min, IntPtr max, IntPtr color);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DrawDebug_DrawCircle")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DrawDebug_DrawCircle(IntPtr center, float radius, IntPtr color);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DrawDebug_DrawArrow")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DrawDebug_DrawArrow(IntPtr position, IntPtr dir, IntPtr color);

        /// <summary>
        /// U1 marshals the flag as a single byte, 0 or 1, rather than the four-byte BOOL that a
        /// bool becomes by default in P/Invoke.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DrawDebug_DrawPoly")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void DrawDebug_DrawPoly(IntPtr a, IntPtr b, IntPtr c, IntPtr d, IntPtr color, [MarshalAs(UnmanagedType.U1)]bool filled);


        /// <summary>
        /// Starts as IntPtr.Zero, the null pointer, until a handle is assigned.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self = IntPtr.Zero;
        private bool autoDestroy;
        private bool disposed;

        protected event Action Disposing;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawDebug() { }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing) { }

        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawPoint(Vector3 point, Color color) { }

        /// <summary>
        /// Line3 is the alias for Segment3 declared at the top of the file, so this overload takes
        /// a segment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawLine(Line3 line, Color color) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        /// <summary>
        /// Unlike the two-point overload, the second vector is a direction, and the extent is given
        /// separately by length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawLine(Vector3 start, Vector3 dir, float length, Color color) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawAABB(Vector3 min, Vector3 max, Color color) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawCircle(Vector3 center, float radius, Color color) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawArrow(Vector3 position, Vector3 dir, Color color) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawPoly(Vector3 a, Vector3 b, Vector3 c, Vector3 d, Color color, [MarshalAs(UnmanagedType.U1)]bool filled) { }


        #endregion
    }
}
