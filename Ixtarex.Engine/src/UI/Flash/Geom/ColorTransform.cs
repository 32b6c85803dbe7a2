using System.ComponentModel;

namespace Ixtarex.Engine.UI.Flash.Geom
{
    /// <summary>
    /// As a struct it is copied on assignment, so changing Alpha on a copy does not affect the
    /// original.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public struct ColorTransform
    {
        /// <summary>
        /// Takes one Vector2 per channel, in the order red, green, blue, alpha.
        /// </summary>
        public ColorTransform(Ixtarex.Engine.Vector2 r, Ixtarex.Engine.Vector2 g, Ixtarex.Engine.Vector2 b, Ixtarex.Engine.Vector2 a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Each channel's multiplier (X) and offset (Y).
        /// </summary>
        private Ixtarex.Engine.Vector2 r;
        private Ixtarex.Engine.Vector2 g;
        private Ixtarex.Engine.Vector2 b;
        private Ixtarex.Engine.Vector2 a;

        /// <summary>
        /// The alpha multiplier.
        /// </summary>
        public float Alpha
        {
            set
            {
                a.X = value;
            }
        }

        /// <summary>
        /// The green multiplier.
        /// </summary>
        public float GreenMultiplier
        {
            set
            {
                g.X = value;
            }
        }

        /// <summary>
        /// The multipliers of red, green, blue and alpha, then their offsets, as a movie stores them.
        /// </summary>
        public ColorTransform(float[] data)
        {
            r = new Ixtarex.Engine.Vector2(data[0], data[4]);
            g = new Ixtarex.Engine.Vector2(data[1], data[5]);
            b = new Ixtarex.Engine.Vector2(data[2], data[6]);
            a = new Ixtarex.Engine.Vector2(data[3], data[7]);
        }

        /// <summary>
        /// The transform that applies child first, then parent: multipliers multiply, and the
        /// child's offset is scaled by the parent's multiplier before the parent's offset adds.
        /// </summary>
        public static ColorTransform Combine(ColorTransform child, ColorTransform parent)
        {
            return new ColorTransform(Combine(child.r, parent.r), Combine(child.g, parent.g), Combine(child.b, parent.b), Combine(child.a, parent.a));
        }

        private static Ixtarex.Engine.Vector2 Combine(Ixtarex.Engine.Vector2 child, Ixtarex.Engine.Vector2 parent)
        {
            return new Ixtarex.Engine.Vector2(child.X * parent.X, child.Y * parent.X + parent.Y);
        }

        static ColorTransform()
        {
        }

        public static bool operator ==(ColorTransform left, ColorTransform right)
        {
            return left.r.Equals(right.r) && left.g.Equals(right.g) && left.b.Equals(right.b) && left.a.Equals(right.a);
        }

        public static bool operator !=(ColorTransform left, ColorTransform right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is ColorTransform other && this == other;
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(r, g, b, a);
        }
    }
}
