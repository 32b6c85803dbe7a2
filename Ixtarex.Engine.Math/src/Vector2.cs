using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [FastAccess]
    public partial struct Vector2 : IEquatable<Vector2>, IFastAccess
    {
        #region Variables

        /// <summary>
        /// A plain sequential struct, without the explicit field offsets Vector3 uses.
        /// </summary>
        public float X;
        public float Y;

        /// <summary>
        /// These are readonly fields, so mutating calls on them act on a copy and cannot change the
        /// shared values.
        /// </summary>
        public static readonly Vector2 Zero = new Vector2(0f, 0f);
        public static readonly Vector2 One = new Vector2(1f, 1f);
        public static readonly Vector2 Up = new Vector2(0f, 1f);
        public static readonly Vector2 Down = new Vector2(0f, -1f);
        public static readonly Vector2 Right = new Vector2(1f, 0f);
        public static readonly Vector2 Left = new Vector2(-1f, 0f);
        public static readonly Vector2 NaN = new Vector2(float.NaN, float.NaN);

        #endregion

        #region Properties

        /// <summary>
        /// Enable access like: position.Sizzle.XXY == new Vector3(posX, posX, posY)
        /// </summary>
        public Vector2Sizzle Sizzle => new Vector2Sizzle() { X = this.X, Y = this.Y };

        /// <summary>
        /// magnitude of the vector
        /// </summary>
        public float Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // (3, 4) gives 5.
                return (float)System.Math.Sqrt(this.GetLengthSQ());
            }
        }

        /// <summary>
        /// squared magnitude of the vector
        /// </summary>
        public float LengthSq
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.GetLengthSQ();
            }
        }

        /// <summary>
        /// comprueba si el vector es 0
        /// </summary>
        public bool IsZero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Ixtarex.Engine.Math.Approximately(this.X, 0f) && Ixtarex.Engine.Math.Approximately(this.Y, 0f); }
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

        /// <summary>
        /// Where the value is, for a native call to read (X, then Y): the place of the variable it
        /// is read from, so that variable must stay where it is for the call (a local or a
        /// parameter does).
        /// </summary>
        public unsafe IntPtr self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                fixed (Vector2* value = &this)
                {
                    return (IntPtr)value;
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// New instance vector
        /// </summary>
        /// <param name="x">float x</param>
        /// <param name="y">float y</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// New instance vector
        /// </summary>
        /// <param name="v">Vector3 para el cual se usaran las coordenadas X y Y</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2(Vector3 v)
        {
            // The source Z is dropped.
            this.X = v.X;
            this.Y = v.Y;
        }

        #endregion

        #region Methods

        /// <summary>
        /// sets a component of the vector2 by index using regular array notation (0 based)
        /// </summary>
        /// <param name="index">int o en 0 1</param>
        /// <returns>x or y</returns>
        public float this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Set-only. Indices other than 0 and 1 are ignored without an exception.
                switch (index)
                {
                    case 0: this.X = value; break;
                    case 1: this.Y = value; break;
                }
            }
        }

        /// <summary>
        /// Is it a vector with NaN values.
        /// </summary>
        public bool IsNaN
        {
            // A NaN component already makes Length NaN.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return float.IsNaN(this.Length) || float.IsNaN(this.X) || float.IsNaN(this.Y); }
        }

        /// <summary>
        /// Scale the vector to length one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Normalize()
        {
            // A zero or NaN length leaves the vector unchanged. (3, 4) becomes (0.6, 0.8).
            var length = this.Length;
            if (length > 0f)
            {
                this.X /= length;
                this.Y /= length;
            }
        }

        /// <summary>
        /// A copy of length one; a zero vector stays zero. (3, 4) gives (0.6, 0.8).
        /// </summary>
        public Vector2 Normalized
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Vector2 v = this;
                v.Normalize();
                return v;
            }
        }

        /// <summary>
        /// Direction angle in radians from the X axis towards the Y axis, in -Pi..Pi. (0, 1) gives Pi/2.
        /// </summary>
        public float Angle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (float)System.Math.Atan2(this.Y, this.X); }
        }

        /// <summary>
        /// Scale the vector to the given length.
        /// </summary>
        /// <param name="newLength">the new length</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLength(float newLength)
        {
            // Normalizes first, so a zero vector stays zero. (3, 4) with 10 gives (6, 8).
            this.Normalize();
            this.X *= newLength;
            this.Y *= newLength;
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
        /// The vector rotated by 90 degrees counterclockwise.
        /// </summary>
        public Vector2 Perpendicular
        {
            // (1, 0) becomes (0, 1), and (0, 1) becomes (-1, 0).
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Vector2(-this.Y, this.X); }
        }

        /// <summary>
        /// squared magnitude: (3, 4) gives 25.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetLengthSQ()
        {
            return this.X * this.X + this.Y * this.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Dot(Vector2 a, Vector2 b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Distance(Vector2 a, Vector2 b)
        {
            return (a - b).Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float DistanceSq(Vector2 a, Vector2 b)
        {
            return (a - b).GetLengthSQ();
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.X, -a.Y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.X * f, a.Y * f);
        public static Vector2 operator *(float f, Vector2 a) => new Vector2(a.X * f, a.Y * f);
        public static Vector2 operator /(Vector2 a, float f) => new Vector2(a.X / f, a.Y / f);
        public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Vector2 other)
        {
            return this.X.Equals(other.X) && this.Y.Equals(other.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return obj is Vector2 && this.Equals((Vector2)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return this.X.GetHashCode() * 397 ^ this.Y.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1}", this.X, this.Y);
        }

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


        /// <summary>
        /// Divides member by member.
        /// </summary>
        public static Vector2 operator /(Vector2 a, Vector2 b) => new Vector2(a.X / b.X, a.Y / b.Y);

        #endregion
    }
}
