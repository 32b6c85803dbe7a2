using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using System.Runtime.InteropServices;
using System;

namespace Ixtarex.Engine
{
    [Serializable]
    [FastAccess]
    [StructLayout(LayoutKind.Explicit)]
    public partial struct Vector3 : IEquatable<Vector3>, IFormattable, IFastAccess
    {
        #region Variables

        #region Explicit Offset Layout

        /// <summary>
        /// Offsets 0, 4 and 8 pack X, Y and Z with no gaps, making the struct 12 bytes. Ray3 and
        /// Segment3 place their second vector at byte 12 on that basis.
        /// </summary>
        [FieldOffset(0)]
        public float X;

        [FieldOffset(4)]
        public float Y;

        [FieldOffset(8)]
        public float Z;
        #endregion

        #region Static Variables

        /// <summary>
        /// These are readonly fields, so a mutating call such as Normalize on them runs on a copy
        /// and leaves the shared value unchanged.
        /// </summary>
        public static readonly Vector3 Zero = new Vector3(0f, 0f, 0f);
        public static readonly Vector3 One = new Vector3(1f, 1f, 1f);
        public static readonly Vector3 Up = new Vector3(0f, 1f, 0f);
        public static readonly Vector3 Down = new Vector3(0f, -1f, 0f);
        public static readonly Vector3 Right = new Vector3(1f, 0f, 0f);
        public static readonly Vector3 Left = new Vector3(-1f, 0f, 0f);
        public static readonly Vector3 Front = new Vector3(0f, 0f, 1f);
        public static readonly Vector3 Back = new Vector3(0f, 0f, -1f);
        /// <summary>
        /// Every component is NaN, so IsNaN reports true and IsValid false.
        /// </summary>
        public static readonly Vector3 NaN = new Vector3(float.NaN, float.NaN, float.NaN);
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Enable access like: position.Sizzle.XXZ == new Vector3(posX, posX, posZ)
        /// </summary>
        public Vector3Sizzle Sizzle => new Vector3Sizzle() { X = this.X, Y = this.Y, Z = this.Z };



        /// <summary>
        /// magnitude of the vector
        /// </summary>
        public float Length
        {
            // The square root of the squared length: (3, 4, 0) gives 5.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (float)System.Math.Sqrt(this.GetLengthSQ()); }
        }

        /// <summary>
        /// squared magnitude of the vector
        /// </summary>
        public float LengthSq
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GetLengthSQ(); }
        }

        /// <summary>
        /// Set-only. Indices other than 0, 1 and 2 are ignored without an exception.
        /// </summary>
        public float this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                switch (index)
                {
                    case 0: this.X = value; break;
                    case 1: this.Y = value; break;
                    case 2: this.Z = value; break;
                }
            }
        }

        /// <summary>
        /// comprueba si el vector es 0
        /// </summary>
        public bool IsZero
        {
            // Each component is tested on its own with Approximately, so tiny nonzero components
            // still count as zero.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Ixtarex.Engine.Math.Approximately(this.X, 0f) && Ixtarex.Engine.Math.Approximately(this.Y, 0f) && Ixtarex.Engine.Math.Approximately(this.Z, 0f); }
        }

        /// <summary>
        /// True when the vector leaves the ground plane: its height (Y) is not zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Is3D()
        {
            return !Ixtarex.Engine.Math.Approximately(this.Y, 0f);
        }

        /// <summary>
        ///comprueba si el vector es 1
        /// </summary>
        public bool IsUnit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The band applies to the squared length, 0.98 to 1.02, so lengths from about
                // 0.990 to 1.010 pass.
                var lengthSq = this.LengthSq;
                return lengthSq >= (1.0 - 0.01f * 2.0f) && lengthSq <= 1.0 + 0.01f * 2.0f;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// New instance vector
        /// </summary>
        /// <param name="x">float x</param>
        /// <param name="y">float y</param>
        /// <param name="z">float z</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        /// <summary>
        /// New instance vector
        /// </summary>
        /// <param name="vector2">vector 2 para el cual se usaran las coordenadas X y Y</param>
        /// <param name="z">CORDENADA Z</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3(Vector2 vector2, float z = 0)
        {
            // Z defaults to 0, so the Vector2 lands on the XY plane.
            this.X = vector2.X;
            this.Y = vector2.Y;
            this.Z = z;
        }

        /// <summary>
        /// New instance vector with the same value in every coordinate
        /// </summary>
        /// <param name="value">float x, y and z</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3(float value)
        {
            this.X = value;
            this.Y = value;
            this.Z = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Is it a vector with NaN values.
        /// </summary>
        public bool IsNaN
        {
            // A NaN component already makes Length NaN.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return float.IsNaN(this.Length) || float.IsNaN(this.X) || float.IsNaN(this.Y) || float.IsNaN(this.Z); }
        }

        /// <summary>
        /// Is it a vector with infinite values.
        /// </summary>
        public bool IsInfinite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return float.IsInfinity(this.Length) || float.IsInfinity(this.X) || float.IsInfinity(this.Y) || float.IsInfinity(this.Z); }
        }

        /// <summary>
        /// Check whether the current vector is a valid number or not.
        /// </summary>
        public bool IsValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !(this.IsInfinite || this.IsNaN); }
        }

        /// <summary>
        /// Scale the vector to length one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Normalize()
        {
            // A zero length leaves the vector as it is. A NaN length also fails the > 0 test, so
            // no division by zero occurs. (3, 4, 0) becomes (0.6, 0.8, 0).
            var length = this.Length;
            if (length > 0f)
            {
                this.X /= length;
                this.Y /= length;
                this.Z /= length;
            }
        }

        /// <summary>
        /// Scale the vector to the given length.
        /// </summary>
        /// <param name="newLength">the new length</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLength(float newLength)
        {
            // Normalizes first, so a zero vector stays zero for any newLength. (3, 4, 0) with 10
            // gives (6, 8, 0).
            this.Normalize();
            this.X *= newLength;
            this.Y *= newLength;
            this.Z *= newLength;
        }

        /// <summary>
        /// Shorten the vector when it is longer than the given length.
        /// </summary>
        /// <param name="maxLength">the maximum length</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClampLength(float maxLength)
        {
            // The squared comparison avoids a square root. A vector exactly at maxLength is left
            // unchanged.
            if (this.LengthSq > maxLength * maxLength)
            {
                this.SetLength(maxLength);
            }
        }

        /// <summary>
        /// Shorten the vector when it is longer than one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClampLengthOne()
        {
            this.ClampLength(1f);
        }

        /// <summary>
        /// squared magnitude: (1, 2, 2) gives 9.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetLengthSQ()
        {
            return this.X * this.X + this.Y * this.Y + this.Z * this.Z;
        }

        /// <summary>
        /// A copy of v scaled to length one; a zero vector stays zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3 Normalize(Vector3 v)
        {
            v.Normalize();
            return v;
        }

        /// <summary>
        /// A copy scaled to length one; this vector is left as it is.
        /// </summary>
        public Vector3 Normalized
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Normalize(this); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        /// <summary>
        /// Right-handed: Cross(Right, Up) gives Front.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        /// <summary>
        /// A vector perpendicular to v: v crossed with the axis it is least aligned with.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Perpendicular(ref Vector3 v, out Vector3 result)
        {
            float x = System.Math.Abs(v.X), y = System.Math.Abs(v.Y), z = System.Math.Abs(v.Z);
            Vector3 axis = x <= y && x <= z ? Right : y <= z ? Up : Front;
            result = Cross(v, axis);
        }

        /// <summary>
        /// This vector crossed with other, as Cross(this, other).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 Cross(Vector3 other)
        {
            return Cross(this, other);
        }

        /// <summary>
        /// v mirrored on the plane of normal (a unit vector): v - 2 (v . normal) normal. A ball
        /// going (1, -1, 0) onto a floor of normal Up leaves going (1, 1, 0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3 Reflect(Vector3 v, Vector3 normal)
        {
            return v - 2f * Dot(v, normal) * normal;
        }

        /// <summary>
        /// The angle in radians from a to b in their X-Y plane, positive turning X toward Y:
        /// Right to Up gives π/2, Right to Down -π/2. Z is left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float CalculateAngle(Vector3 a, Vector3 b)
        {
            return (float)System.Math.Atan2(a.X * b.Y - a.Y * b.X, a.X * b.X + a.Y * b.Y);
        }

        /// <summary>
        /// A copy turned by angle radians in the X-Y plane, X toward Y (as CalculateAngle
        /// measures); Z stays. Right turned by π/2 gives Up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 Rotated(float angle)
        {
            float cos = (float)System.Math.Cos(angle), sin = (float)System.Math.Sin(angle);
            return new Vector3(X * cos - Y * sin, X * sin + Y * cos, Z);
        }

        /// <summary>
        /// a at t = 0, b at t = 1; t is not clamped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float DistanceSq(Vector3 a, Vector3 b)
        {
            return (a - b).GetLengthSQ();
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.X * f, a.Y * f, a.Z * f);
        public static Vector3 operator *(float f, Vector3 a) => new Vector3(a.X * f, a.Y * f, a.Z * f);
        /// <summary>
        /// Component by component: (1, 2, 3) * (2, 2, 0) gives (2, 4, 0).
        /// </summary>
        public static Vector3 operator *(Vector3 a, Vector3 b) => new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.X / f, a.Y / f, a.Z / f);
        public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Vector3 other)
        {
            return this.X.Equals(other.X) && this.Y.Equals(other.Y) && this.Z.Equals(other.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return obj is Vector3 && this.Equals((Vector3)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return (this.X.GetHashCode() * 397 ^ this.Y.GetHashCode()) * 397 ^ this.Z.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return this.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The components with the given number format, joined by ", ": "1, 2.5, 3".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return this.X.ToString(format, formatProvider) + ", " + this.Y.ToString(format, formatProvider) + ", " + this.Z.ToString(format, formatProvider);
        }

        #endregion

        #region IFastAccess region setter setters variables int

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <summary>
        /// No member of a vector has a fast token, so every token is unknown.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            throw new FastAccessException(token);
        }

        #endregion
    }
}
