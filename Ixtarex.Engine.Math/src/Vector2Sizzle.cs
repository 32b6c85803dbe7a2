/*
 * Builds swizzled copies of a 2D vector: each property name lists which stored component fills
 * each slot, left to right, so with X = 1, Y = 2, YXY gives (2, 1, 2).
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public struct Vector2Sizzle
    {
        /// <summary>
        /// Copies made by Vector2.Sizzle; later changes to the source do not reach them.
        /// </summary>
        public float X;
        public float Y;

        public Vector3 XXX => new Vector3(this.X, this.X, this.X);
        public Vector3 XXY => new Vector3(this.X, this.X, this.Y);
        public Vector3 XYX => new Vector3(this.X, this.Y, this.X);
        public Vector3 XYY => new Vector3(this.X, this.Y, this.Y);
        public Vector3 YXX => new Vector3(this.Y, this.X, this.X);
        public Vector3 YXY => new Vector3(this.Y, this.X, this.Y);
        public Vector3 YYX => new Vector3(this.Y, this.Y, this.X);
        public Vector3 YYY => new Vector3(this.Y, this.Y, this.Y);

        public Vector2 XX => new Vector2(this.X, this.X);
        public Vector2 XY => new Vector2(this.X, this.Y);
        public Vector2 YX => new Vector2(this.Y, this.X);
        public Vector2 YY => new Vector2(this.Y, this.Y);
    }
}
