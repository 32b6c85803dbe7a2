namespace Ixtarex.Engine.Geometry
{
    /// <summary>
    /// A box turned in space: an axis-aligned box, turned by rotation about its own centre.
    /// </summary>
    public struct OrientedBox
    {
        public Quaternion rotation;
        public AxisBox3 box;

        /// <summary>
        /// An axis-aligned box is the oriented box that is not turned.
        /// </summary>
        public static implicit operator OrientedBox(AxisBox3 box)
        {
            return new OrientedBox { rotation = Quaternion.Identity, box = box };
        }
    }
}
