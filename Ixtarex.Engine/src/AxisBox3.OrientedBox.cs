namespace Ixtarex.Engine
{
    /// <summary>
    /// An axis-aligned box read as the oriented box it is (AxisBox3 is not partial, so the members
    /// stand beside it).
    /// </summary>
    public static class AxisBox3OrientedBox
    {
        extension(AxisBox3 axisBox)
        {
            /// <summary>
            /// The box's rotation as an oriented box: an axis-aligned box is not turned.
            /// </summary>
            public Quaternion rotation
            {
                get { return ((Geometry.OrientedBox)axisBox).rotation; }
            }

            /// <summary>
            /// The box's axis-aligned extent as an oriented box: the box itself.
            /// </summary>
            public AxisBox3 box
            {
                get { return ((Geometry.OrientedBox)axisBox).box; }
            }
        }
    }
}
