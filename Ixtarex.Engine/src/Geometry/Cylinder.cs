namespace Ixtarex.Engine.Geometry
{
    /// <summary>
    /// An upright cylinder: its centre on the ground plane (X and Z of the world, as the vector's X
    /// and Y), its radius, the height its base stands at and its height above that base.
    /// </summary>
    public struct Cylinder
    {
        public Vector2 center;
        public float radius;
        public float baseY;
        public float height;

        public Cylinder(Vector2 center, float radius, float baseY, float height)
        {
            this.center = center;
            this.radius = radius;
            this.baseY = baseY;
            this.height = height;
        }
    }
}
