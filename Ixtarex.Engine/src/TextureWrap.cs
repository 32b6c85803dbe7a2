namespace Ixtarex.Engine
{
    /// <summary>
    /// How texture coordinates outside 0..1 are wrapped; crosses to the engine as its int value.
    /// </summary>
    public enum TextureWrap
    {
    }
}
