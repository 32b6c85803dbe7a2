namespace Ixtarex.Engine
{
    /// <summary>
    /// A post process that composes the deferred target of a camera into its main target before
    /// the other post processes run.
    /// </summary>
    public interface IDeferredRenderer : IPostProcess
    {
    }
}
