using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Native memory for the colors handed to a native call: Take copies them into a buffer of the
    /// calling thread (TempPool's for colors), which stays valid until the thread's next Take reuses
    /// it or VectorComponent.FreeTempColor releases it.
    /// </summary>
    public static class ColorPool
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPtr Take(params Color[] colors)
        {
            return TempPool<Color>.Take(colors);
        }
    }
}
