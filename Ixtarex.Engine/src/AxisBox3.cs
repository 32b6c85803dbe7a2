using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// An axis-aligned box in 3D, given by its two opposite corners. Native code writes boxes into
    /// it, so it keeps the native layout: Min, then Max.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AxisBox3
    {
        public Vector3 Min;
        public Vector3 Max;

        public AxisBox3(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// The box moved by the offset.
        /// </summary>
        public static AxisBox3 operator +(AxisBox3 box, Vector3 offset)
        {
            return new AxisBox3(box.Min + offset, box.Max + offset);
        }
    }
}
