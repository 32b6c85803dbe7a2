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
    }
}
