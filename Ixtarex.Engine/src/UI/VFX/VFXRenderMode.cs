namespace Ixtarex.Engine.UI.VFX
{
    /// <summary>
    /// The space an effect added through VFXManager.AddVFX is shown in.
    /// </summary>
    public enum VFXRenderMode
    {
        WorldSpace = 0,
    }
}
