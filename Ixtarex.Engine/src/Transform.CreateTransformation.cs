namespace Ixtarex.Engine
{
    /// <summary>
    /// The transforms that place an object on the screen (ScreenSpaceComponent), made as
    /// matrices (row vectors, the translation in the last row).
    /// </summary>
    public static class TransformCreateTransformation
    {
        extension(Transform)
        {
            /// <summary>
            /// The transform that leaves everything where it is.
            /// </summary>
            public static Matrix4 IdentityTransform
            {
                get { return Matrix4.Identity; }
            }

            /// <summary>
            /// The transform that scales by scale on every axis, then moves to position.
            /// </summary>
            public static Matrix4 CreateTransformation(Vector3 position, float scale)
            {
                return Matrix4.TRS(position, Quaternion.Identity, new Vector3(scale));
            }

            /// <summary>
            /// The transform that scales by scale on every axis, turns by rotation about the view
            /// axis (Front), then moves to position.
            /// </summary>
            public static Matrix4 CreateTransformation(float scale, Vector3 position, Angle rotation)
            {
                return Matrix4.TRS(position, Quaternion.FromAngleAxis(rotation, Vector3.Front), new Vector3(scale));
            }
        }
    }
}
