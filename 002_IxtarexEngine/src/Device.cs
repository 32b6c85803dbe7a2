using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The device the game shows on.
    /// </summary>
    public static class Device
    {
        /// <summary>
        /// The resolution the game is shown at, in pixels: the viewport's width and height.
        /// </summary>
        public static Vector2 VisualResolution
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Vector2(PlatformInfo.ViewportPixelWidth, PlatformInfo.ViewportPixelHeight); }
        }
    }
}
