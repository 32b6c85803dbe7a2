namespace Ixtarex.Engine.UI.Flash.Geom
{
    /// <summary>
    /// A 2D affine transform of the display list: x' = A*x + C*y + Tx, y' = B*x + D*y + Ty.
    /// </summary>
    public struct Matrix
    {
        public float A;
        public float B;
        public float C;
        public float D;
        public float Tx;
        public float Ty;

        public static readonly Matrix Identity = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);

        /// <summary>
        /// A new matrix is the identity, as in Flash.
        /// </summary>
        public Matrix() : this(1f, 0f, 0f, 1f, 0f, 0f)
        {
        }

        public Matrix(float a, float b, float c, float d, float tx, float ty)
        {
            A = a;
            B = b;
            C = c;
            D = d;
            Tx = tx;
            Ty = ty;
        }

        /// <summary>
        /// Moves the transform by dx and dy after what it already does.
        /// </summary>
        public void Translate(float dx, float dy)
        {
            Tx += dx;
            Ty += dy;
        }

        /// <summary>
        /// Applies parent after this transform: this becomes the transform from this object's
        /// space into the parent's parent space, and is given back.
        /// </summary>
        public Matrix Concat(Matrix parent)
        {
            this = Concat(this, parent);
            return this;
        }

        /// <summary>
        /// Where the transform places the origin: its translation.
        /// </summary>
        public float X
        {
            get { return Tx; }
        }

        public float Y
        {
            get { return Ty; }
        }

        /// <summary>
        /// The transform that applies first, then second.
        /// </summary>
        public static Matrix Concat(Matrix first, Matrix second)
        {
            return new Matrix(
                first.A * second.A + first.B * second.C,
                first.A * second.B + first.B * second.D,
                first.C * second.A + first.D * second.C,
                first.C * second.B + first.D * second.D,
                first.Tx * second.A + first.Ty * second.C + second.Tx,
                first.Tx * second.B + first.Ty * second.D + second.Ty);
        }

        public Vector2 TransformPoint(Vector2 point)
        {
            return new Vector2(A * point.X + C * point.Y + Tx, B * point.X + D * point.Y + Ty);
        }

        /// <summary>
        /// The transform that undoes this one; a transform that flattens everything has none and
        /// gives back the identity.
        /// </summary>
        public Matrix Invert()
        {
            float det = A * D - B * C;
            if (det == 0f)
                return Identity;
            return new Matrix(D / det, -B / det, -C / det, A / det, (C * Ty - D * Tx) / det, (B * Tx - A * Ty) / det);
        }
    }
}
