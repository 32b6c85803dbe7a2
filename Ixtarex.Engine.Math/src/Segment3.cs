using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Start sits at byte 0 and End at byte 12, the same layout as Ray3. The fields are readonly,
    /// so a segment is fixed once built.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct Segment3
    {
        [FieldOffset(0)]
        public readonly Vector3 Start;
        [FieldOffset(12)]
        public readonly Vector3 End;

        /// <summary>
        /// This struct represent a length between two points.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Segment3(Vector3 p1, Vector3 p2)
        {
            // Start (0, 0, 0) and End (2, 4, 6) give Center (1, 2, 3). LengthSq skips the square
            // root for comparisons.
            this.Start = p1;
            this.End = p2;
        }

        /// <summary>
        /// point between start and end 
        /// </summary>
        public Vector3 Center => (this.Start + this.End) / 2;

        /// <summary>
        /// length from start and end 
        /// </summary>
        public float Length => Vector3.Distance(this.Start, this.End);

        /// <summary>
        /// recopila la distancia en linea recta al cuadrado 
        /// </summary>
        public float LengthSq => Vector3.DistanceSq(this.Start, this.End);
    }
}
