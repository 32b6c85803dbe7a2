using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public static class Native
    {
        /// <summary>
        /// The handle of a wrapper's native object, as the native entry points take it.
        /// </summary>
        public static IntPtr ToNative(INativeReference reference)
        {
            return reference.Self;
        }

        [ThreadStatic]
        private static IntPtr scratch;
        [ThreadStatic]
        private static int scratchSize;

        /// <summary>
        /// A pointer to a copy of the value, for a native entry point that takes a struct by
        /// pointer and reads it during the call; the next call on the same thread reuses the copy.
        /// </summary>
        public static unsafe IntPtr ToNative<T>(T value) where T : unmanaged
        {
            if (scratchSize < sizeof(T))
            {
                scratch = scratch == IntPtr.Zero ? Marshal.AllocHGlobal(sizeof(T)) : Marshal.ReAllocHGlobal(scratch, (IntPtr)sizeof(T));
                scratchSize = sizeof(T);
            }
            *(T*)scratch = value;
            return scratch;
        }

        /// <summary>
        /// Hooks the release of the native object that the component holds to the component's
        /// end: once it is destroyed (with its object, or taken off it alone) it is disposed, which
        /// releases that object.
        /// </summary>
        public static void RegisterReleaseHook(SceneNodeComponent component)
        {
            if (((INativeReference)component).Self != IntPtr.Zero)
                component.Destroying += destroyed => ((IDisposable)destroyed).Dispose();
        }
    }
}
