using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A plain pair of bounds. Nothing orders them, and T has no constraint, so Min may exceed Max
    /// and no comparison happens here.
    /// </summary>
    public struct Range<T>
    {
        /// <summary>
        /// The start position
        /// </summary>
        public T Min;

        /// <summary>
        /// The end position
        /// </summary>
        public T Max;

        /// <summary>
        /// This struct represent a length between two points.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Range(T min, T max)
        {
            this.Min = min;
            this.Max = max;
        }
    }
}
