using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Native memory for the colors handed to a native call: Take copies them into a buffer of the
    /// calling thread, which stays valid until the thread's next Take reuses it.
    /// </summary>
    public static unsafe class ColorPool
    {
        [ThreadStatic]
        private static IntPtr buffer;

        [ThreadStatic]
        private static int capacity;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPtr Take(params Color[] colors)
        {
            int size = colors.Length * sizeof(Color);
            if (capacity < size)
            {
                if (buffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(buffer);
                buffer = Marshal.AllocHGlobal(size);
                capacity = size;
            }
            fixed (Color* source = colors)
                Buffer.MemoryCopy(source, (void*)buffer, capacity, size);
            return buffer;
        }
    }
}
