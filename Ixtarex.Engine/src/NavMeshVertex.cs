namespace Ixtarex.Engine
{
    /// <summary>
    /// A corner of a nav mesh debug shape, with its colour.
    /// </summary>
    public struct NavMeshVertex
    {
        public Vector3 v;
        public Color Color;
    }
}
