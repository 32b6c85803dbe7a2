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
    }
}
