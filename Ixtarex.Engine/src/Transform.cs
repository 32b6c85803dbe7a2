namespace Ixtarex.Engine
{
    /// <summary>
    /// The world transform of a game object as the native engine holds it.
    /// </summary>
    public struct Transform
    {
        /// <summary>
        /// Where the object is in the world.
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// The matrix that takes world positions into the object's frame (row vectors).
        /// </summary>
        public Matrix4 Inverse
        {
            get { return Matrix4.TRS(-Position, Quaternion.Identity, new Vector3(1f, 1f, 1f)); }
        }
    }
}
