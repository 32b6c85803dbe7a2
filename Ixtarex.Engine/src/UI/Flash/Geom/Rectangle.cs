namespace Ixtarex.Engine.UI.Flash.Geom
{
    /// <summary>
    /// A rectangle of the display list: its top-left corner (X, Y) and its size.
    /// </summary>
    public class Rectangle
    {
        /// <summary>
        /// Twips per pixel in movie coordinates.
        /// </summary>
        private const float TwipsPerPixel = 20f;

        public static Rectangle Empty
        {
            get { return new Rectangle(); }
        }

        public Rectangle()
        {
        }

        public Rectangle(float x, float y, float width, float height)
        {
            SetTo(x, y, width, height);
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>
        /// The x of the right edge (X + Width).
        /// </summary>
        public float Right { get { return X + Width; } }

        /// <summary>
        /// Whether the point lies inside the rectangle, its edges included.
        /// </summary>
        public bool Contains(float x, float y)
        {
            return x >= X && x <= X + Width && y >= Y && y <= Y + Height;
        }

        public void SetTo(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The matrix that puts a point of the rectangle's own space in place: a translation to its
        /// top-left corner.
        /// </summary>
        public Matrix Matrix
        {
            get { return new Matrix(1f, 0f, 0f, 1f, X, Y); }
        }

        public float GetArea()
        {
            return Width * Height;
        }

        /// <summary>
        /// The same rectangle with twip coordinates turned into pixels.
        /// </summary>
        public static Rectangle TwipsToPixels(Rectangle twips)
        {
            return new Rectangle(twips.X / TwipsPerPixel, twips.Y / TwipsPerPixel, twips.Width / TwipsPerPixel, twips.Height / TwipsPerPixel);
        }
    }
}
