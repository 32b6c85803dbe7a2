using System;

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

        /// <summary>
        /// A pointer to a copy of the value, for a native entry point that takes a struct by
        /// pointer and reads it during the call (TempPool's memory of the calling thread for T); the
        /// next call on the same thread reuses the copy.
        /// </summary>
        public static IntPtr ToNative<T>(T value) where T : unmanaged
        {
            return TempPool<T>.Take(value);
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
