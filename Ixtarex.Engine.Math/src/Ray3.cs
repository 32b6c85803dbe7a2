/*
 * Holds a ray's origin and direction, read-only after construction.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Ray3
    {
        [FieldOffset(0)]
        public readonly Vector3 Origin;
        /// <summary>
        /// Starts right after Origin's three 4-byte floats, so both vectors sit back to back.
        /// </summary>
        [FieldOffset(12)]
        public readonly Vector3 Direction;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Ray3(Vector3 origin, Vector3 direction)
        {
            this.Origin = origin;
            this.Direction = direction;
        }
    }
}
