using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    using System;

    [FastAccess]
    [Serializable]
    public partial struct Quaternion : IEquatable<Quaternion>, IFastAccess
    {
        /// <summary>
        /// The vector part is X, Y, Z and the scalar part is W. Identity has W = 1 and the rest
        /// zero.
        /// </summary>
        public float X;
        public float Y;
        public float Z;
        public float W;

        #region Static Fields

        public static readonly Quaternion Identity = new Quaternion(0, 0, 0, 1);

        #endregion

        #region Constants

        /// <summary>
        /// This is the tolerance IsUnit applies to the squared length. A squared length of
        /// 0.9999995 passes and 0.999998 does not.
        /// </summary>
        private const double EPS = 1e-6;
        #endregion

        #region Properties

        /// <summary>
        /// is norm one quaternion 
        /// </summary>
        public bool IsUnit
        {
            // Compares the squared length, so no square root is taken. The accepted band is 1 ±
            // 1e-6 on the squared value.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.LengthSq >= 1 - EPS && this.LengthSq <= 1 + EPS; }
        }

        /// <summary>
        /// Is it a vector with NaN values.
        /// </summary>
        public bool IsNaN
        {
            // Any NaN component already makes Length NaN, so the per-component checks give the
            // same answer on their own.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return float.IsNaN(this.Length) || float.IsNaN(this.X) || float.IsNaN(this.Y) || float.IsNaN(this.Z) || float.IsNaN(this.W); }
        }

        /// <summary>
        /// Is it a vector with infinite values.
        /// </summary>
        public bool IsInfinite
        {
            // Length sums the squares in float. Components above about 1.8e19 overflow that sum,
            // so this reports infinite even when every component is finite.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return float.IsInfinity(this.Length) || float.IsInfinity(this.X) || float.IsInfinity(this.Y) || float.IsInfinity(this.Z) || float.IsInfinity(this.W); }
        }

        /// <summary>
        /// Check if the quaternion elements are valid numbers.
        /// </summary>
        public bool IsValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !(this.IsInfinite || this.IsNaN); }
        }

        /// <summary>
        ///  calcula el módulo del qauternion (módulo del vector(X,Y,Z) + W*W)
        /// </summary>
        private float Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The sum is taken in float and only the square root is done in double. A zero
                // quaternion gives 0, which ToEuler tests for.
                float num = (float)(this.X * this.X + this.Y * this.Y + this.Z * this.Z + this.W * this.W);
                return (float)System.Math.Sqrt((double)num);
            }
        }

        private float LengthSq
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var lengthSq = (this.X * this.X + this.Y * this.Y + this.Z * this.Z + this.W * this.W)  ;
                return lengthSq;
            }
        }
        #endregion

        #region Range Normal + eulerRad + EulerDeg por setters

        /// <summary>
        /// Set quaternion from Euler angles specified in radians. 
        /// </summary>
        public Vector3 EulerRad
        {
            // Angles are in radians about X, Y and Z. Each is halved because a quaternion encodes
            // half the rotation. Zero angles give cosines of 1 and sines of 0, so the result is
            // (0, 0, 0, 1).
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var cX = System.Math.Cos(value.X * 0.5);
                var cY = System.Math.Cos(value.Y * 0.5);
                var cZ = System.Math.Cos(value.Z * 0.5);

                var sX = System.Math.Sin(value.X * 0.5);
                var sY = System.Math.Sin(value.Y * 0.5);
                var sZ = System.Math.Sin(value.Z * 0.5);

                var a0X = cX * cY * cZ + sX * sY * sZ;
                var a1X = sX * cY * cZ - cX * sY * sZ;
                var a2X = cX * sY * cZ + sX * cY * sZ;
                var a3X = cX * cY * sZ - sX * sY * cZ;

                // W must take the all-cosine term; writing it into another component would swap
                // the scalar and vector parts.
                this.W = (float)a0X;
                this.X = (float)a1X;
                this.Y = (float)a2X;
                this.Z = (float)a3X;
                this.Normalize();
            }
        }

        /// <summary>
        /// Set quaternion from Euler angles specified in degree. 
        /// </summary>
        public Vector3 EulerDeg
        {
            // The components take different roles here than in EulerRad: Y is pitch, Z is yaw and
            // X is roll, all in degrees. Zero on every axis gives (0, 0, 0, 1).
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                var pitch = value.Y * Angle.Deg2Rad;
                var yaw = value.Z * Angle.Deg2Rad;
                var roll = value.X * Angle.Deg2Rad;

                var halfYaw = yaw * 0.5;
                var halfPitch = pitch * 0.5;
                var halfRoll = roll * 0.5;
                var sinYaw = System.Math.Sin(halfYaw);
                var cosYaw = System.Math.Cos(halfYaw);
                var sinPitch = System.Math.Sin(halfPitch);
                var cosPitch = System.Math.Cos(halfPitch);
                var sinRoll = System.Math.Sin(halfRoll);
                var cosRoll = System.Math.Cos(halfRoll);

                this.X = (float)(cosRoll * sinPitch * cosYaw + sinRoll * cosPitch * sinYaw);
                this.Y = (float)(cosRoll * cosPitch * sinYaw - sinRoll * sinPitch * cosYaw);
                this.Z = (float)(sinRoll * cosPitch * cosYaw - cosRoll * sinPitch * sinYaw);
                this.W = (float)(cosRoll * cosPitch * cosYaw + sinRoll * sinPitch * sinYaw);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so callers outside the struct cannot pass raw components through it. Identity
        /// is built with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Quaternion(float x, float y, float z, float w)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.W = w;
        }
        #endregion

        #region Method

        /// <summary>
        /// Create xyz angles.
        /// </summary>
        /// <param name="x">The angle value on the x axis.</param>
        /// <param name="y">The angle value on the y axis.</param>
        /// <param name="z">The angle value on the z axis.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToEuler(out Angle x, out Angle y, out Angle z)
        {
            // The products below are divided by the squared length, so non-unit quaternions can be read. A
            // zero-length quaternion skips that and returns all three angles as 0.
            var s = this.LengthSq;


            if (s != 0)
            {

                var m = (this.X * this.Z - this.W * this.Y) / s;
                var n = (this.W * this.X + this.Y * this.Z) / s;
                var b = (this.W * this.Y + this.X * this.Z) / s;
                var v = (this.W * this.W - this.X * this.X - this.Y * this.Y + this.Z * this.Z) / s;
                // n is clamped to [-1, 1] because rounding can push it just past 1, and Asin of
                // such a value is NaN.
                var t = (2 * System.Math.Asin(Ixtarex.Engine.Math.Clamp(n, -1, 1)));
                // When cos(t) is near zero, the X and Z turns cannot be told apart. The result is
                // then y = t with x and z set to 0.
                if (Ixtarex.Engine.Math.Approximately(0, (float)System.Math.Cos(t)))
                {
                    x = 0;
                    y = (Angle)t;
                    z = (Angle)0;
                    return;
                }
                else
                {
                    x = (Angle)System.Math.Atan2(-2 * (m * v - b * n), n * n - m * m - b * b + v * v);
                    y = (Angle)t;
                    z = (Angle)System.Math.Atan2(-2 * (b * v - m * n), -m * m + b * b + n * n - v * v);

                    // Negative results are shifted up by Angle.Pi2. The branch above returns
                    // before this shift runs.
                    if (x < 0)
                    {
                        x = x.Raw + Angle.Pi2;
                    }

                    if (y < 0)
                    {
                        y = y.Raw + Angle.Pi2;
                    }

                    if (z < 0)
                    {
                        z = z.Raw + Angle.Pi2;
                    }
                    return;
                }
            }

            x = 0;
            y = 0;
            z = 0;
        }
        /// <summary>
        /// Create the rotation angle and the rotation axis.
        /// </summary>
        /// <param name="angle">The rotation angle.</param>
        /// <param name="axis">The rotation axis.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToAngleAxis(out Angle angle, out Vector3 axis)
        {
            // Expects a unit quaternion with W in [-1, 1], since Acos outside that range gives
            // NaN. W = 0 gives angle π and s = 1, so the axis is (X, Y, Z) unchanged. W = 1 gives
            // angle 0 and the fallback axis.
            var w = this.W;
            var x = this.X;
            var y = this.Y;
            var z = this.Z;


            var angle2 = 2f * System.Math.Acos(w);
            var s = System.Math.Sqrt(1f - w * w); // assuming quaternion normalised then w is less than 1, so term always positive.
            if (s < 0.001f) // test to avoid divide by zero, s is always positive due to sqrt
            {
                // if s close to zero then direction of axis not important
                axis = new Vector3(1, 0, 0);
            }
            else
            {
                axis = new Vector3((float)(x / s), (float)(y / s), (float)(z / s)); // normalise axis
            }


            angle = (Angle)angle2;
        }

        /// <summary>
        /// Expects a unit quaternion: Asin gets 2(XZ - WY) unclamped, and a value past ±1 yields a
        /// NaN pitch. The identity gives yaw Atan2(0, -1) = π and pitch 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToYawPitch(out Angle yaw, out Angle pitch)
        {
            yaw = (Angle)System.Math.Atan2(2 * this.X * this.W + 2 * this.Y * this.Z, 1 - 2 * (this.Z * this.Z + this.W * this.W));     // Yaw
            pitch = (Angle)System.Math.Asin(2 * this.X * this.Z - 2 * this.W * this.Y);
        }
        /// <summary>
        /// Normalize quaternion euler rotation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Normalize()
        {
            var length = this.Length;
            var l = (float)(1.0 / length);

            this.X *= l;
            this.Y *= l;
            this.Z *= l;
            this.W *= l;
        }

        /// <summary>
        /// The rotation by angle about axis; the axis need not be unit. The inverse of
        /// ToAngleAxis: a quarter turn about Up maps Right to Back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Quaternion FromAngleAxis(Angle angle, Vector3 axis)
        {
            axis.Normalize();
            var half = angle.Raw * 0.5;
            var s = (float)System.Math.Sin(half);
            return new Quaternion(axis.X * s, axis.Y * s, axis.Z * s, (float)System.Math.Cos(half));
        }

        /// <summary>
        /// Spherical interpolation along the shorter arc: a at t = 0, b at t = 1. Nearly equal
        /// rotations are blended linearly and normalized.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            var cos = a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W;
            if (cos < 0)
            {
                cos = -cos;
                b = new Quaternion(-b.X, -b.Y, -b.Z, -b.W);
            }

            double wa, wb;
            if (cos > 1 - EPS)
            {
                wa = 1 - t;
                wb = t;
            }
            else
            {
                var theta = System.Math.Acos(cos);
                var sin = System.Math.Sin(theta);
                wa = System.Math.Sin((1 - t) * theta) / sin;
                wb = System.Math.Sin(t * theta) / sin;
            }

            var q = new Quaternion((float)(wa * a.X + wb * b.X), (float)(wa * a.Y + wb * b.Y), (float)(wa * a.Z + wb * b.Z), (float)(wa * a.W + wb * b.W));
            q.Normalize();
            return q;
        }

        /// <summary>
        /// The rotation that undoes q: the conjugate scaled by the squared length, so q *
        /// Inverse(q) is Identity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Quaternion Inverse(Quaternion q)
        {
            var lengthSq = q.LengthSq;
            return new Quaternion(-q.X / lengthSq, -q.Y / lengthSq, -q.Z / lengthSq, q.W / lengthSq);
        }

        /// <summary>
        /// The rotation that turns Front towards direction, keeping up as near Up as it can:
        /// LookAt(Right) is a quarter turn about Up. direction must not be parallel to up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Quaternion LookAt(Vector3 direction, Vector3 up)
        {
            var f = Vector3.Normalize(direction);
            var r = Vector3.Normalize(Vector3.Cross(up, f));
            var u = Vector3.Cross(f, r);

            // Columns r, u and f form the rotation matrix; it is read into a quaternion from its
            // largest diagonal term, which keeps the division well away from zero.
            var trace = r.X + u.Y + f.Z;
            double s;
            if (trace > 0)
            {
                s = System.Math.Sqrt(trace + 1.0) * 2;
                return new Quaternion((float)((u.Z - f.Y) / s), (float)((f.X - r.Z) / s), (float)((r.Y - u.X) / s), (float)(0.25 * s));
            }
            if (r.X > u.Y && r.X > f.Z)
            {
                s = System.Math.Sqrt(1.0 + r.X - u.Y - f.Z) * 2;
                return new Quaternion((float)(0.25 * s), (float)((u.X + r.Y) / s), (float)((f.X + r.Z) / s), (float)((u.Z - f.Y) / s));
            }
            if (u.Y > f.Z)
            {
                s = System.Math.Sqrt(1.0 + u.Y - r.X - f.Z) * 2;
                return new Quaternion((float)((u.X + r.Y) / s), (float)(0.25 * s), (float)((f.Y + u.Z) / s), (float)((f.X - r.Z) / s));
            }
            s = System.Math.Sqrt(1.0 + f.Z - r.X - u.Y) * 2;
            return new Quaternion((float)((f.X + r.Z) / s), (float)((f.Y + u.Z) / s), (float)(0.25 * s), (float)((r.Y - u.X) / s));
        }

        /// <summary>
        /// LookAt with Up as the up vector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Quaternion LookAt(Vector3 direction)
        {
            return LookAt(direction, Vector3.Up);
        }

        /// <summary>
        /// The rotation that turns this orientation to one facing direction:
        /// RotationTo(direction) * this is LookAt(direction).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Quaternion RotationTo(Vector3 direction)
        {
            return LookAt(direction) * Inverse(this);
        }

        /// <summary>
        /// The rotation b followed by a.
        /// </summary>
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
                a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
                a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
                a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);
        }

        /// <summary>
        /// v rotated by the unit quaternion q.
        /// </summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.X, q.Y, q.Z);
            var t = Vector3.Cross(u, v) * 2f;
            return v + t * q.W + Vector3.Cross(u, t);
        }

        public static bool operator ==(Quaternion a, Quaternion b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Quaternion other)
        {
            return this.X.Equals(other.X) && this.Y.Equals(other.Y) && this.Z.Equals(other.Z) && this.W.Equals(other.W);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return obj is Quaternion && this.Equals((Quaternion)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return ((this.X.GetHashCode() * 397 ^ this.Y.GetHashCode()) * 397 ^ this.Z.GetHashCode()) * 397 ^ this.W.GetHashCode();
        }

        #endregion

        #region IFastAccess region setter setters variables int

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <summary>
        /// No member of a quaternion has a fast token, so every token is unknown.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            throw new FastAccessException(token);
        }

        #endregion
    }
}
