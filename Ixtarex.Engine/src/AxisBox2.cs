using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// An axis-aligned rectangle in 2D, given by its two opposite corners (native layout: Min, then
    /// Max).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AxisBox2
    {
        public Vector2 Min;
        public Vector2 Max;

        /// <summary>
        /// Where the box is, for a native call to read or fill (Min, then Max): the place of the
        /// variable it is read from, so that variable must stay where it is for the call (a local
        /// does).
        /// </summary>
        public unsafe System.IntPtr self
        {
            get
            {
                fixed (AxisBox2* box = &this)
                {
                    return (System.IntPtr)box;
                }
            }
        }

        public AxisBox2(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }

        public AxisBox2(float minX, float minY, float maxX, float maxY)
        {
            Min = new Vector2(minX, minY);
            Max = new Vector2(maxX, maxY);
        }

        /// <summary>
        /// True when the point lies in the box, its edges included.
        /// </summary>
        public bool Contains(Vector2 point)
        {
            return point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y;
        }
    }
}
