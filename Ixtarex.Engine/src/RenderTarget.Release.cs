namespace Ixtarex.Engine
{
    /// <summary>
    /// Letting a render target go (RenderTarget is not partial, so the member stands beside it).
    /// </summary>
    public static class RenderTargetRelease
    {
        extension(RenderTarget target)
        {
            /// <summary>
            /// The target is no longer used: its texture is freed (Dispose).
            /// </summary>
            public void Release()
            {
                target.Dispose();
            }
        }
    }
}
