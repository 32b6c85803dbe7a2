using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Hands values to the native entry points the way they take them.
    /// </summary>
    internal static unsafe class Serializations
    {
        /// <summary>
        /// The address of the vector where the caller holds it (a local or a parameter, which stays
        /// put during the native call), as the native entry points take vectors.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static IntPtr Squash(in Vector3 value)
        {
            return (IntPtr)Unsafe.AsPointer(ref Unsafe.AsRef(in value));
        }
    }
}
