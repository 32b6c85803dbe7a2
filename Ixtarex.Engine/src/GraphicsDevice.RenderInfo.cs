namespace Ixtarex.Engine
{
    /// <summary>
    /// The view a device draws (GraphicsDevice is not partial, so the member stands beside it).
    /// </summary>
    public static class GraphicsDeviceRenderInfo
    {
        extension(GraphicsDevice device)
        {
            /// <summary>
            /// The render info of the view being drawn: the running world's (RenderInfo.Current).
            /// </summary>
            public RenderInfo RenderInfo
            {
                get { return RenderInfo.Current; }
            }
        }
    }
}
