/*
 * Keeps a sphere's center and radius in private fields written by the constructor and by the
 * Position and Radius setters; the values are stored as given, unchecked.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class Sphere
    {
        private Vector3 _position;
        private float _radius;

        public Vector3 Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._position = value; }
        }

        public float Radius
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._radius = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Sphere(Vector3 position, float radius)
        {
            this._position = position;
            this._radius = radius;
        }
    }
}
