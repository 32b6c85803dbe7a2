using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The temporary native copies of vectors and colors that native calls are handed (ColorPool's
    /// among them): each thread keeps one buffer of each kind until it is freed here, as a native
    /// object's wrapper does when it closes.
    /// </summary>
    public static class VectorComponent
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FreeTempVec3()
        {
            TempPool<Vector3>.Free();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FreeTempVec4()
        {
            TempPool<Vector4>.Free();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FreeTempColor()
        {
            TempPool<Color>.Free();
        }
    }

    /// <summary>
    /// Native memory for the values of one type handed to a native call: Take copies them into a
    /// buffer of the calling thread, which stays valid until the thread's next Take reuses it or
    /// Free releases it.
    /// </summary>
    public static unsafe class TempPool<T> where T : unmanaged
    {
        [ThreadStatic]
        private static IntPtr buffer;

        [ThreadStatic]
        private static int capacity;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPtr Take(params T[] values)
        {
            int size = values.Length * sizeof(T);
            if (capacity < size)
            {
                Free();
                buffer = Marshal.AllocHGlobal(size);
                capacity = size;
            }
            fixed (T* source = values)
                Buffer.MemoryCopy(source, (void*)buffer, capacity, size);
            return buffer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Free()
        {
            if (buffer != IntPtr.Zero)
                Marshal.FreeHGlobal(buffer);
            buffer = IntPtr.Zero;
            capacity = 0;
        }
    }
}
