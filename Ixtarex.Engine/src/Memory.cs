using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Unmanaged memory for values handed to the native engine.
    /// </summary>
    public static class Memory
    {
        public static class System
        {
            /// <summary>
            /// One buffer a thread, grown as needed, for values the native side copies at once.
            /// </summary>
            [global::System.ThreadStatic]
            private static global::System.IntPtr scratch;
            [global::System.ThreadStatic]
            private static int scratchSize;

            public static global::System.IntPtr Malloc(uint size)
            {
                return Marshal.AllocHGlobal((int)size);
            }

            public static void Free(global::System.IntPtr pointer)
            {
                Marshal.FreeHGlobal(pointer);
            }

            /// <summary>
            /// The value written by init into the thread's buffer; the pointer holds until the
            /// thread's next call.
            /// </summary>
            public static global::System.IntPtr InitStruct<T>(T value, global::System.Action<T, global::System.IntPtr> init) where T : struct
            {
                int size = Marshal.SizeOf<T>();
                if (size > scratchSize)
                {
                    scratch = scratch == global::System.IntPtr.Zero ? Marshal.AllocHGlobal(size) : Marshal.ReAllocHGlobal(scratch, (global::System.IntPtr)size);
                    scratchSize = size;
                }
                init(value, scratch);
                return scratch;
            }
        }
    }
}
