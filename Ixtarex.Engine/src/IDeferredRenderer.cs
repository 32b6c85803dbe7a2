namespace Ixtarex.Engine
{
    /// <summary>
    /// A post process that composes the deferred target of a camera into its main target before
    /// the other post processes run.
    /// </summary>
    public interface IDeferredRenderer : IPostProcess
    {
        /// <summary>
        /// Composes the deferred target (source) into the main target through the renderer's first
        /// pass for the frame's view, with its own material (the material given, null here, is the
        /// engine compositor's, as are the transition operation and the key colour with its
        /// tolerance, which mark the pixels that the deferred pass left empty).
        /// </summary>
        void OnRender(RenderTarget source, RenderTarget target, glitch.video.TRANSITION_OPERATION operation, Material material, Color colorKey, float colorTolerance)
        {
            PostProcess(source, target, IPostProcess.CurrentRenderInfo, 0);
        }
    }
}
