namespace Ixtarex.Engine.Rendering
{
    /// <summary>
    /// The environment map settings of the image based lighting.
    /// </summary>
    public interface IEnvMapConfig
    {
    }
}
