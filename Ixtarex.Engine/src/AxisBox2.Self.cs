namespace Ixtarex.Engine
{
    /// <summary>
    /// A box handed to a native call (AxisBox2 is not partial, so the member stands beside it).
    /// </summary>
    public static class AxisBox2Self
    {
        extension(ref AxisBox2 box)
        {
            /// <summary>
            /// Where the box is, for a native call to read (Min, then Max): the place of the
            /// variable it is read from (self), so that variable must stay where it is for the call
            /// (a local or a parameter does).
            /// </summary>
            public System.IntPtr Self
            {
                get { return box.self; }
            }
        }
    }
}
