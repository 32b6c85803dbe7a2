/*
 * Builds swizzled copies of a 3D vector: each property name lists which stored component fills
 * each slot of the new vector, left to right, so with X = 1, Y = 2, Z = 3, ZXY gives (3, 1, 2).
 * All 27 three-letter and all 9 two-letter combinations are present, and repeating a letter copies
 * that component into several slots.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public struct Vector3Sizzle
    {
        /// <summary>
        /// Snapshots written by Vector3.Sizzle; each property reads these fields when called, so
        /// the struct never refers back to the source vector.
        /// </summary>
        public float X;
        public float Y;
        public float Z;

        #region X swizzle

        #region X,X, rest

        public Vector3 XXX => new Vector3(this.X, this.X, this.X);
        public Vector3 XXY => new Vector3(this.X, this.X, this.Y);
        public Vector3 XXZ => new Vector3(this.X, this.X, this.Z);
        public Vector3 XYX => new Vector3(this.X, this.Y, this.X);
        public Vector3 XYY => new Vector3(this.X, this.Y, this.Y);
        /// <summary>
        /// XYZ copies the components in their stored order, giving a vector equal to the source.
        /// </summary>
        public Vector3 XYZ => new Vector3(this.X, this.Y, this.Z);

        public Vector3 XZX => new Vector3(this.X, this.Z, this.X);
        public Vector3 XZY => new Vector3(this.X, this.Z, this.Y);
        public Vector3 XZZ => new Vector3(this.X, this.Z, this.Z);
        #endregion

        #endregion

        #region Y swizzle

        #region Y,X, rest

        public Vector3 YXX => new Vector3(this.Y, this.X, this.X);
        public Vector3 YXY => new Vector3(this.Y, this.X, this.Y);
        public Vector3 YXZ => new Vector3(this.Y, this.X, this.Z);
        
        public Vector3 YYX => new Vector3(this.Y, this.Y, this.X);
        public Vector3 YYY => new Vector3(this.Y, this.Y, this.Y);
        public Vector3 YYZ => new Vector3(this.Y, this.Y, this.Z);

        public Vector3 YZX => new Vector3(this.Y, this.Z, this.X);
        public Vector3 YZY => new Vector3(this.Y, this.Z, this.Y);
        public Vector3 YZZ => new Vector3(this.Y, this.Z, this.Z);
        #endregion

        #region Z,xy

        public Vector3 ZXX => new Vector3(this.Z, this.X, this.X);
        public Vector3 ZXY => new Vector3(this.Z, this.X, this.Y);
        public Vector3 ZXZ => new Vector3(this.Z, this.X, this.Z);

        /// <summary>
        /// ZYX reverses the order: (1, 2, 3) gives (3, 2, 1).
        /// </summary>
        public Vector3 ZYX => new Vector3(this.Z, this.Y, this.X);
        public Vector3 ZYY => new Vector3(this.Z, this.Y, this.Y);
        public Vector3 ZYZ => new Vector3(this.Z, this.Y, this.Z);

        public Vector3 ZZX => new Vector3(this.Z, this.Z, this.X);
        public Vector3 ZZY => new Vector3(this.Z, this.Z, this.Y);
        public Vector3 ZZZ => new Vector3(this.Z, this.Z, this.Z);
        #endregion

        #endregion

        #region 2D Swizzle

        #region X, rest

        public Vector2 XX => new Vector2(this.X, this.X);
        /// <summary>
        /// XY gives the same pair as the Vector2 constructor that takes a Vector3.
        /// </summary>
        public Vector2 XY => new Vector2(this.X, this.Y);
        /// <summary>
        /// XZ drops Y, which Vector3.Is3D treats as height: (1, 2, 3) gives (1, 3).
        /// </summary>
        public Vector2 XZ => new Vector2(this.X, this.Z);
        #endregion

        #region Y, X rest

        public Vector2 YX => new Vector2(this.Y, this.X);
        public Vector2 YY => new Vector2(this.Y, this.Y);
        public Vector2 YZ => new Vector2(this.Y, this.Z);
        #endregion

        #region Z, xy
        public Vector2 ZX => new Vector2(this.Z, this.X);
        public Vector2 ZY => new Vector2(this.Z, this.Y);
        public Vector2 ZZ => new Vector2(this.Z, this.Z);
        #endregion

        #endregion
    }
}
