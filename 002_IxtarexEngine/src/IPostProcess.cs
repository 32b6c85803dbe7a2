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

        /// <summary>
        /// The number of that render layer: its value in World.RenderLayer, the default layer's for
        /// a name that is no layer there.
        /// </summary>
        int Layer
        {
            get
            {
                World.RenderLayer layer;
                return System.Enum.TryParse(RenderLayer, out layer) ? (int)layer : (int)World.RenderLayer.Default;
            }
        }

        void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass);
    }
}
