namespace Ixtarex.Engine
{
    /// <summary>
    /// Drawing a view's passes into render targets (RenderInfo is not partial, so the members stand
    /// beside it).
    /// </summary>
    public static class RenderInfoRenderTargetAndViewport
    {
        extension(RenderInfo renderInfo)
        {
            /// <summary>
            /// Draws go to the target, over the whole of it (the device draws a pushed target
            /// whole, so its viewport is the target's size), until PopRenderTargetAndViewport.
            /// </summary>
            public void PushRenderTargetAndViewport(RenderTarget target)
            {
                renderInfo.GraphicsDevice.PushRenderTarget(target);
            }

            /// <summary>
            /// Draws go back to the target, and its viewport, that was current before the last
            /// PushRenderTargetAndViewport.
            /// </summary>
            public void PopRenderTargetAndViewport()
            {
                renderInfo.GraphicsDevice.PopRenderTarget();
            }
        }
    }
}
