using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A managed wrapper of a native engine object: Self is the handle that the native entry points
    /// take. Wrappers implement it explicitly, so the raw handle is reached only through this type.
    /// </summary>
    public interface INativeReference
    {
        IntPtr Self { get; }
    }

    /// <summary>
    /// The managed wrappers that hold each native object: a wrapper adds its reference once it has
    /// its handle and removes it when it is disposed; the native object is the wrappers' to destroy
    /// once no reference is left.
    /// </summary>
    public static class NativeReferences
    {
        static readonly Dictionary<IntPtr, int> counts = new Dictionary<IntPtr, int>();

        public static void AddReferences(this INativeReference reference)
        {
            lock (counts)
            {
                int count;
                counts.TryGetValue(reference.Self, out count);
                counts[reference.Self] = count + 1;
            }
        }

        /// <summary>
        /// Removes the wrapper's reference; true when the wrapper destroys its object
        /// (autoDestroy) and no other wrapper holds it.
        /// </summary>
        public static bool RemoveReferences(this INativeReference reference, bool autoDestroy)
        {
            lock (counts)
            {
                int count;
                if (counts.TryGetValue(reference.Self, out count) && count > 1)
                {
                    counts[reference.Self] = count - 1;
                    return false;
                }
                counts.Remove(reference.Self);
                return autoDestroy;
            }
        }
    }
}
