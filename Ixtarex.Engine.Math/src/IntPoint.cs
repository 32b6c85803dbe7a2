using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A 2D point with integer coordinates.
    /// </summary>
    public struct IntPoint
    {
        public int X;
        public int Y;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPoint(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
    }
}
