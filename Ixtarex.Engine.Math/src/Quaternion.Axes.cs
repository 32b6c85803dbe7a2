using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial struct Quaternion
    {
        /// <summary>
        /// The Euler angles in radians about X, Y and Z, as ToEuler gives them (the reverse of
        /// EulerRad).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 GetEuler()
        {
            Angle x, y, z;
            this.ToEuler(out x, out y, out z);
            return new Vector3(x.Raw, y.Raw, z.Raw);
        }

        /// <summary>
        /// The rotation that turns the X, Y and Z axes onto the given ones (orthonormal, as the
        /// columns of a rotation matrix): RotationAxes(Right, Up, Front) gives Identity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Quaternion RotationAxes(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
        {
            var q = new Quaternion();
            var trace = xAxis.X + yAxis.Y + zAxis.Z;
            if (trace > 0f)
            {
                var s = (float)System.Math.Sqrt(trace + 1f) * 2f;
                q.W = 0.25f * s;
                q.X = (yAxis.Z - zAxis.Y) / s;
                q.Y = (zAxis.X - xAxis.Z) / s;
                q.Z = (xAxis.Y - yAxis.X) / s;
            }
            else if (xAxis.X > yAxis.Y && xAxis.X > zAxis.Z)
            {
                var s = (float)System.Math.Sqrt(1f + xAxis.X - yAxis.Y - zAxis.Z) * 2f;
                q.W = (yAxis.Z - zAxis.Y) / s;
                q.X = 0.25f * s;
                q.Y = (yAxis.X + xAxis.Y) / s;
                q.Z = (zAxis.X + xAxis.Z) / s;
            }
            else if (yAxis.Y > zAxis.Z)
            {
                var s = (float)System.Math.Sqrt(1f + yAxis.Y - xAxis.X - zAxis.Z) * 2f;
                q.W = (zAxis.X - xAxis.Z) / s;
                q.X = (yAxis.X + xAxis.Y) / s;
                q.Y = 0.25f * s;
                q.Z = (zAxis.Y + yAxis.Z) / s;
            }
            else
            {
                var s = (float)System.Math.Sqrt(1f + zAxis.Z - xAxis.X - yAxis.Y) * 2f;
                q.W = (xAxis.Y - yAxis.X) / s;
                q.X = (zAxis.X + xAxis.Z) / s;
                q.Y = (zAxis.Y + yAxis.Z) / s;
                q.Z = 0.25f * s;
            }
            q.Normalize();
            return q;
        }
    }
}
