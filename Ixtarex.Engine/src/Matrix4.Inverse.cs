/*
 * Inverts an affine transform of row vectors: the upper 3x3 block through its adjugate and
 * determinant, then the translation row moved back through that inverse. The fourth column of the
 * source is not read, and each step uses the result of the one before.
 */
namespace Ixtarex.Engine
{
    /// <summary>
    /// The inverse of a matrix.
    /// </summary>
    public static class Matrix4Inverse
    {
        extension(Matrix4 matrix)
        {
            /// <summary>
            /// The transform that undoes this one (an affine transform of row vectors: its upper
            /// 3x3 part inverted, the translation moved back through it): m * m.Inverse() is the
            /// identity.
            /// </summary>
            public Matrix4 Inverse()
            {
                // Each cij is entry (i,j) of the adjugate, the cofactor of Mji, so scaling by the
                // inverse determinant yields the inverted block directly.
                float c11 = matrix.M22 * matrix.M33 - matrix.M23 * matrix.M32;
                float c12 = matrix.M13 * matrix.M32 - matrix.M12 * matrix.M33;
                float c13 = matrix.M12 * matrix.M23 - matrix.M13 * matrix.M22;
                float c21 = matrix.M23 * matrix.M31 - matrix.M21 * matrix.M33;
                float c22 = matrix.M11 * matrix.M33 - matrix.M13 * matrix.M31;
                float c23 = matrix.M13 * matrix.M21 - matrix.M11 * matrix.M23;
                float c31 = matrix.M21 * matrix.M32 - matrix.M22 * matrix.M31;
                float c32 = matrix.M12 * matrix.M31 - matrix.M11 * matrix.M32;
                float c33 = matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21;
                // Expansion along the first row; for a uniform scale of 2, c11 = 4, determinant 8,
                // giving inverse M11 = 0.5. A singular block gives infinities or NaN, not an
                // exception.
                float inverseDeterminant = 1f / (matrix.M11 * c11 + matrix.M12 * c21 + matrix.M13 * c31);
                var inverse = new Matrix4
                {
                    M11 = c11 * inverseDeterminant, M12 = c12 * inverseDeterminant, M13 = c13 * inverseDeterminant,
                    M21 = c21 * inverseDeterminant, M22 = c22 * inverseDeterminant, M23 = c23 * inverseDeterminant,
                    M31 = c31 * inverseDeterminant, M32 = c32 * inverseDeterminant, M33 = c33 * inverseDeterminant,
                    M44 = 1f
                };
                // Translation is -t times the inverted block: a pure move of (3,0,0) gives M41 =
                // -3.
                inverse.M41 = -(matrix.M41 * inverse.M11 + matrix.M42 * inverse.M21 + matrix.M43 * inverse.M31);
                inverse.M42 = -(matrix.M41 * inverse.M12 + matrix.M42 * inverse.M22 + matrix.M43 * inverse.M32);
                inverse.M43 = -(matrix.M41 * inverse.M13 + matrix.M42 * inverse.M23 + matrix.M43 * inverse.M33);
                return inverse;
            }
        }
    }
}
