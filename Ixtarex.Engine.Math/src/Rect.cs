using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Stored as corner plus size, not as two corners. XMax, YMax and Center are derived on each
    /// read.
    /// </summary>
    public struct Rect
    {
        /// <summary>
        ///   <para>The X coordinate of the rectangle.</para>
        /// </summary>
        public float X;
        /// <summary>
        ///   <para>The Y coordinate of the rectangle.</para>
        /// </summary>
        public float Y;

        /// <summary>
        ///   <para>The width of the rectangle.</para>
        /// </summary>
        public float Width;
        /// <summary>
        ///   <para>The height of the rectangle.</para>
        /// </summary>
        public float Height;

        /// <summary>
        /// This is a 2D rectangle.
        /// </summary>
        /// <param name="x">X axis position</param>
        /// <param name="y">Y axis position</param>
        /// <param name="width">Rect width</param>
        /// <param name="height">Rect height</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect(float x, float y, float width, float height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// This is a 2D rectangle.
        /// </summary>
        /// <param name="begin">Begin point</param>
        /// <param name="end">End point</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect(Vector2 begin, Vector2 end)
        {
            this.X = begin.X;
            this.Y = begin.Y;
            // Width and Height are end minus begin, so they go negative when end lies below or
            // left of begin; nothing reorders them. Begin (4, 4) and end (1, 6) give X 4 and Width
            // -3.
            this.Width = end.X - begin.X;
            this.Height = end.Y - begin.Y;
        }

        public float XMax => this.X + this.Width;
        public float YMax => this.Y + this.Height;
        /// <summary>
        /// A rect (0, 0, 10, 4) has center (5, 2).
        /// </summary>
        public Vector2 Center => new Vector2(this.X + this.Width / 2, this.Y + this.Height / 2);

        /// <summary>
        /// Returns a new value on each read.
        /// </summary>
        public static Rect Unit => new Rect(0, 0, 1, 1);
    }
}
