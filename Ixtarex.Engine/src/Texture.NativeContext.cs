namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;

    public partial class Texture
    {
        /// <summary>
        /// The native texture behind this one (Handle); zero while there is none.
        /// </summary>
        public IntPtr NativeContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Handle; }
        }
    }
}
