using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A colour handed to a native call (Color is not partial, so the member stands beside it).
    /// </summary>
    public static class ColorSelf
    {
        extension(ref Color color)
        {
            /// <summary>
            /// Where the colour is, for a native call to read (R, G, B, then A): the place of the
            /// variable it is read from, so that variable must stay where it is for the call (a
            /// local or a parameter does).
            /// </summary>
            public unsafe IntPtr Self
            {
                get
                {
                    fixed (Color* value = &color)
                    {
                        return (IntPtr)value;
                    }
                }
            }
        }
    }
}
