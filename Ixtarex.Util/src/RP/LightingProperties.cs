namespace Ixtarex.Util.RP
{
    /// <summary>
    /// How the scene is lit: whether the image-based lighting's environment map is sampled.
    /// </summary>
    public class LightingProperties
    {
        public bool SampleIBLEnvMap { get; set; } = true;
    }
}
