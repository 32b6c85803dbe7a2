namespace Ixtarex.Engine
{
    /// <summary>
    /// The environment map that image based lighting uses now, as the IBL manager blends it from the
    /// probes around the camera, with its average colour.
    /// </summary>
    public static class IBLManager
    {
        public static Texture EnvMap { get; set; }

        public static Color EnvMapAverageColor { get; set; }
    }
}
