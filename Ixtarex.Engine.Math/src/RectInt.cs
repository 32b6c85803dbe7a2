using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
  public partial struct RectInt: IEquatable<RectInt>
    {
        /// <summary>
        /// Right and Bottom are X + Width and Y + Height: X 2 with Width 3 gives Right 5. The sums
        /// wrap on int overflow in the default unchecked context.
        /// </summary>
        public int X;
        public int Y;
        public int Width;
        public int Height;

        /// <summary>
        /// This is a 2D rect with integer coordinates.
        /// </summary>
        /// <param name="x">X axis position</param>
        /// <param name="y">y axis position</param>
        /// <param name="width">Rect width</param>
        /// <param name="height">Rect height</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RectInt(
            int x,
            int y,
            int width,
            int height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>The left coordinate of the rectangle.</summary>
        public int Left => this.X;

        /// <summary>The top coordinate of the Rect.</summary>
        public int Top => this.Y;

        /// <summary>The right coordinate of the rectangle.</summary>
        public int Right => this.X + this.Width;

        /// <summary>The bottom coordinate of the Rect.</summary>
        public int Bottom => this.Y + this.Height;

        public static bool operator ==(RectInt a, RectInt b) => a.Equals(b);
        public static bool operator !=(RectInt a, RectInt b) => !a.Equals(b);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(RectInt other)
        {
            return this.X == other.X && this.Y == other.Y && this.Width == other.Width && this.Height == other.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return obj is RectInt && this.Equals((RectInt)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return ((this.X * 397 ^ this.Y) * 397 ^ this.Width) * 397 ^ this.Height;
        }
    }
}
