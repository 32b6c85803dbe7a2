using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A 4x4 float matrix as the native engine passes it by value: sixteen floats, row after row.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix4
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static readonly Matrix4 Identity = new Matrix4 { M11 = 1f, M22 = 1f, M33 = 1f, M44 = 1f };

        /// <summary>
        /// The transform that scales, then rotates, then moves a row vector (the translation in
        /// the last row).
        /// </summary>
        public static Matrix4 TRS(Vector3 translation, Quaternion rotation, Vector3 scale)
        {
            float x = rotation.X, y = rotation.Y, z = rotation.Z, w = rotation.W;
            return new Matrix4
            {
                M11 = scale.X * (1f - 2f * (y * y + z * z)), M12 = scale.X * 2f * (x * y + w * z), M13 = scale.X * 2f * (x * z - w * y),
                M21 = scale.Y * 2f * (x * y - w * z), M22 = scale.Y * (1f - 2f * (x * x + z * z)), M23 = scale.Y * 2f * (y * z + w * x),
                M31 = scale.Z * 2f * (x * z + w * y), M32 = scale.Z * 2f * (y * z - w * x), M33 = scale.Z * (1f - 2f * (x * x + y * y)),
                M41 = translation.X, M42 = translation.Y, M43 = translation.Z, M44 = 1f
            };
        }

        /// <summary>
        /// The transform that scales each axis by its factor.
        /// </summary>
        public static Matrix4 ComposeScale(float x, float y, float z)
        {
            return TRS(Vector3.Zero, Quaternion.Identity, new Vector3(x, y, z));
        }

        /// <summary>
        /// The element at that row and column (both from 0).
        /// </summary>
        public float this[int row, int column]
        {
            get
            {
                switch (row * 4 + column)
                {
                    case 0: return M11; case 1: return M12; case 2: return M13; case 3: return M14;
                    case 4: return M21; case 5: return M22; case 6: return M23; case 7: return M24;
                    case 8: return M31; case 9: return M32; case 10: return M33; case 11: return M34;
                    case 12: return M41; case 13: return M42; case 14: return M43; case 15: return M44;
                    default: throw new System.IndexOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// The rotation of the transform: its axes (the first three rows) made unit length, without
        /// scale or translation.
        /// </summary>
        public Matrix4 ExtractRotationPart()
        {
            Vector3 x = new Vector3(M11, M12, M13).Normalized, y = new Vector3(M21, M22, M23).Normalized, z = new Vector3(M31, M32, M33).Normalized;
            return new Matrix4 { M11 = x.X, M12 = x.Y, M13 = x.Z, M21 = y.X, M22 = y.Y, M23 = y.Z, M31 = z.X, M32 = z.Y, M33 = z.Z, M44 = 1f };
        }

        /// <summary>
        /// The rotation part as a unit quaternion.
        /// </summary>
        public Quaternion UnitQuaternion
        {
            get { return Quaternion.RotationAxes(new Vector3(M11, M12, M13).Normalized, new Vector3(M21, M22, M23).Normalized, new Vector3(M31, M32, M33).Normalized); }
        }

        /// <summary>
        /// The position as a point of homogeneous coordinates (w = 1).
        /// </summary>
        public static Vector4 VectorToPoint(Vector3 position)
        {
            return new Vector4(position.X, position.Y, position.Z, 1f);
        }

        /// <summary>
        /// The transform of a then b (row vectors: v * (a * b) = (v * a) * b).
        /// </summary>
        public static Matrix4 operator *(Matrix4 a, Matrix4 b)
        {
            return new Matrix4
            {
                M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
                M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
                M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
                M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,
                M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
                M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
                M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
                M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,
                M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
                M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
                M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
                M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,
                M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
                M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
                M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
                M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44
            };
        }

        /// <summary>
        /// Where the transform moves the origin (the last row).
        /// </summary>
        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
        }

        /// <summary>
        /// The direction turned and scaled by the transform, without its translation (a row
        /// vector); direction and result may be the same variable.
        /// </summary>
        public void TransformDirection(ref Vector3 direction, out Vector3 result)
        {
            float x = direction.X * M11 + direction.Y * M21 + direction.Z * M31;
            float y = direction.X * M12 + direction.Y * M22 + direction.Z * M32;
            float z = direction.X * M13 + direction.Y * M23 + direction.Z * M33;
            result = new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// A quaternion's rotation as a transform.
    /// </summary>
    public static class QuaternionMatrix
    {
        public static Matrix4 GetMatrix(this Quaternion rotation)
        {
            return Matrix4.TRS(Vector3.Zero, rotation, Vector3.One);
        }
    }
}
