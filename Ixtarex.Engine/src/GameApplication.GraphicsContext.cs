namespace Ixtarex.Engine
{
    /// <summary>
    /// What the application draws with (GameApplication is not partial, so the member stands
    /// beside it).
    /// </summary>
    public static class GameApplicationGraphicsContext
    {
        extension(GameApplication application)
        {
            /// <summary>
            /// The graphics context that the application grabs and releases around its frames: the
            /// engine's drawing device.
            /// </summary>
            public GraphicsDevice GraphicsContext
            {
                get { return GraphicsDevice.Instance; }
            }
        }
    }
}
