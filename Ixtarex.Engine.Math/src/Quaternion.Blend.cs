namespace Ixtarex.Engine
{
    public partial struct Quaternion
    {
        /// <summary>
        /// The component-wise sum: weighted rotations added up make a blend of them (not
        /// normalized).
        /// </summary>
        public static Quaternion operator +(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W);
        }

        /// <summary>
        /// Each component times the weight.
        /// </summary>
        public static Quaternion operator *(float weight, Quaternion q)
        {
            return new Quaternion(weight * q.X, weight * q.Y, weight * q.Z, weight * q.W);
        }
    }
}
