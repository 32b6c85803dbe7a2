namespace Ixtarex.Engine
{
    /// <summary>
    /// The platform's viewport as the post-process chain reads it (Device.VisualResolution).
    /// </summary>
    public static class PlatformInfoVisualResolution
    {
        extension(PlatformInfo)
        {
            /// <summary>
            /// The resolution the game is shown at, in pixels: the viewport's width and height.
            /// </summary>
            public static Vector2 VisualResolution
            {
                get { return new Vector2(PlatformInfo.ViewportPixelWidth, PlatformInfo.ViewportPixelHeight); }
            }
        }
    }
}
