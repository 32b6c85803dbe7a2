namespace Ixtarex.Engine
{
    /// <summary>
    /// The effects as the device resolved them. Their device objects belong to the render thread,
    /// which is noted here as it starts.
    /// </summary>
    internal static class ResolvedEffect
    {
        internal static RenderThread m_sRenderThread;
    }
}
