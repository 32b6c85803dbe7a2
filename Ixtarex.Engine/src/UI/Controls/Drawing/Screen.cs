namespace Ixtarex.Engine.UI.Controls.Drawing
{
    /// <summary>
    /// The device's screen the UI is drawn on: its size in pixels.
    /// </summary>
    public static class Screen
    {
        public static int Width
        {
            get { return PlatformInfo.ScreenPixelWidth; }
        }

        public static int Height
        {
            get { return PlatformInfo.ScreenPixelHeight; }
        }
    }
}
