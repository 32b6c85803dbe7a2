namespace Ixtarex.Engine
{
    /// <summary>
    /// An effect drawn over the rendered image of a camera: each pass reads the source target and
    /// draws into the target. Post process managers chain the ones on a camera's game object.
    /// </summary>
    public interface IPostProcess
    {
        bool PostProcessEnabled { get; }

        int PostProcessPassCount { get; }

        /// <summary>
        /// The render layer after which the effect is drawn.
        /// </summary>
        string RenderLayer { get; }

        void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass);
    }
}
