namespace Ixtarex.Engine.UI.Flash.Filters
{
    /// <summary>
    /// A 4x5 colour matrix (20 entries, row by row: red, green, blue, alpha; the fifth column is
    /// the offset) the object's colours are drawn through.
    /// </summary>
    public class ColorMatrixFilter : Ixtarex.Engine.UI.Flash.Filters.Filter
    {
        /// <summary>
        /// Starts as the identity matrix.
        /// </summary>
        public ColorMatrixFilter()
            : this(new float[] { 1f, 0, 0, 0, 0, 0, 1f, 0, 0, 0, 0, 0, 1f, 0, 0, 0, 0, 0, 1f, 0 })
        {
        }

        public ColorMatrixFilter(float[] matrix)
        {
            this.Matrix = matrix;
        }

        public float[] Matrix
        { get; private set; }

        /// <summary>
        /// Inverts the colours the matrix gives: each colour channel c becomes 255 - c; alpha is
        /// kept.
        /// </summary>
        public void Invert()
        {
            float[] inverted = (float[])Matrix.Clone();
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    inverted[row * 5 + column] = -Matrix[row * 5 + column];
                }
                inverted[row * 5 + 4] = 255f - Matrix[row * 5 + 4];
            }
            Matrix = inverted;
        }
    }
}
