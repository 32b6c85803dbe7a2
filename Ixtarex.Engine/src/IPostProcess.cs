using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The kind of a post process in a chain: a deferred one draws into a target of its own.
    /// </summary>
    public enum eType
    {
        Forward,
        Deferred
    }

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

        /// <summary>
        /// The switch of the effect's component (a post process is a component: its Enabled,
        /// Destroyed and Disable answer these).
        /// </summary>
        bool Enabled { get; }

        bool Destroyed { get; }

        void Disable();

        /// <summary>
        /// The effect goes on while the world is paused: its component updates on pause.
        /// </summary>
        bool EnabledWhenPaused
        {
            get { return this is Component component && component.UpdateOnPause; }
        }

        /// <summary>
        /// Deferred for a deferred renderer, forward for the others.
        /// </summary>
        eType Type
        {
            get { return this is IDeferredRenderer ? eType.Deferred : eType.Forward; }
        }

        /// <summary>
        /// The source and the target of the next Process.
        /// </summary>
        void SetTargets(RenderTarget source, RenderTarget target)
        {
            targets.AddOrUpdate(this, new[] { source, target });
        }

        /// <summary>
        /// Runs every pass from the source into the target that SetTargets gave, for the view whose
        /// chain is drawn.
        /// </summary>
        void Process()
        {
            RenderTarget[] sourceAndTarget = targets.GetValue(this, p => new RenderTarget[2]);
            for (int pass = 0; pass < PostProcessPassCount; pass++)
                PostProcess(sourceAndTarget[0], sourceAndTarget[1], CurrentRenderInfo, pass);
        }

        private static readonly ConditionalWeakTable<IPostProcess, RenderTarget[]> targets = new ConditionalWeakTable<IPostProcess, RenderTarget[]>();

        /// <summary>
        /// The view whose chain is drawn, set by the post process manager as it builds the chain.
        /// </summary>
        static RenderInfo CurrentRenderInfo { get; set; }
    }
}
