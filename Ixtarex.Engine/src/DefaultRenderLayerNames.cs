namespace Ixtarex.Engine
{
    /// <summary>
    /// Names of the render layers that post processes are drawn after.
    /// </summary>
    public static class DefaultRenderLayerNames
    {
        public const string Orientation = "Orientation";
    }
}
