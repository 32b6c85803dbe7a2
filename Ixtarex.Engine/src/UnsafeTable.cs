using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The managed wrappers of native objects, by native pointer: a wrapper is put in when it takes
    /// its handle and removed before its native side is destroyed. The table doesn't keep a wrapper
    /// alive.
    /// </summary>
    public static class UnsafeTable
    {
        static readonly ConcurrentDictionary<IntPtr, WeakReference<object>> objects = new ConcurrentDictionary<IntPtr, WeakReference<object>>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PutCSharpObject(IntPtr pointer, object csharpObject)
        {
            objects[pointer] = new WeakReference<object>(csharpObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveCSharpObject(IntPtr pointer)
        {
            objects.TryRemove(pointer, out _);
        }
    }
}
