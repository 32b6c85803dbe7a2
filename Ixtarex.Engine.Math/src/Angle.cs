using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// An angle kept in radians. A float converts to it implicitly as radians, and Raw gives the
    /// radians back.
    /// </summary>
    [Serializable]
    public struct Angle : IEquatable<Angle>
    {
        public const float Pi2 = (float)(System.Math.PI * 2.0);
        public const float Deg2Rad = (float)(System.Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / System.Math.PI);

        public static readonly Angle Zero = new Angle(0f);

        /// <summary>
        /// The angle in radians.
        /// </summary>
        public float Raw;

        /// <summary>
        /// New angle from radians.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Angle(float radians)
        {
            this.Raw = radians;
        }

        /// <summary>
        /// The angle in degrees: Pi gives 180.
        /// </summary>
        public float Degrees
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Raw * Rad2Deg; }
        }

        /// <summary>
        /// New angle from degrees: 90 gives Pi / 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Angle FromDegrees(float degrees)
        {
            return new Angle(degrees * Deg2Rad);
        }

        public static implicit operator Angle(float radians) => new Angle(radians);

        public static Angle operator +(Angle a, Angle b) => new Angle(a.Raw + b.Raw);
        public static Angle operator -(Angle a, Angle b) => new Angle(a.Raw - b.Raw);

        public static bool operator ==(Angle a, Angle b) => a.Raw == b.Raw;
        public static bool operator !=(Angle a, Angle b) => a.Raw != b.Raw;
        public static bool operator <(Angle a, Angle b) => a.Raw < b.Raw;
        public static bool operator >(Angle a, Angle b) => a.Raw > b.Raw;
        public static bool operator <=(Angle a, Angle b) => a.Raw <= b.Raw;
        public static bool operator >=(Angle a, Angle b) => a.Raw >= b.Raw;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Angle other)
        {
            return this.Raw.Equals(other.Raw);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return obj is Angle && this.Equals((Angle)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return this.Raw.GetHashCode();
        }
    }
}
