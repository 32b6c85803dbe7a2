using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A Vector3 held by reference, as script ports pass vectors. Change and Normalize give new
    /// instances and leave this one as it is.
    /// </summary>
    public class PVector3
    {
        /// <summary>
        /// The instance that changes vectors given as strings.
        /// </summary>
        public static readonly PVector3 particular = new PVector3();

        public Vector3 Value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PVector3()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PVector3(Vector3 value)
        {
            this.Value = value;
        }

        /// <summary>
        /// A copy with each given component replaced; a null keeps the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PVector3 Change(float? x, float? y, float? z)
        {
            return new PVector3(new Vector3(x ?? this.Value.X, y ?? this.Value.Y, z ?? this.Value.Z));
        }

        /// <summary>
        /// Reads vector as "x, y, z" (the form Vector3.ToString writes), then changes it like
        /// Change(x, y, z).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PVector3 Change(string vector, float? x, float? y, float? z)
        {
            var parts = vector.Split(',');
            if (parts.Length != 3)
                throw new FormatException("'" + vector + "' is not a vector of three values");

            var parsed = new Vector3(
                float.Parse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture),
                float.Parse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture),
                float.Parse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture));
            return new PVector3(parsed).Change(x, y, z);
        }

        /// <summary>
        /// A copy scaled to length one; a zero vector stays zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PVector3 Normalize()
        {
            return new PVector3(Vector3.Normalize(this.Value));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return this.Value.ToString();
        }
    }
}
