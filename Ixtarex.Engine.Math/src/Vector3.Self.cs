using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A vector handed to a native call (the member stands beside Vector3, out of the members its
    /// templates and fast access read).
    /// </summary>
    public static class Vector3Self
    {
        extension(ref Vector3 vector)
        {
            /// <summary>
            /// Where the vector is, for a native call to read (X, Y, then Z): the place of the
            /// variable it is read from, so that variable must stay where it is for the call (a
            /// local or a parameter does).
            /// </summary>
            public unsafe IntPtr Self
            {
                get
                {
                    fixed (Vector3* value = &vector)
                    {
                        return (IntPtr)value;
                    }
                }
            }
        }
    }
}
