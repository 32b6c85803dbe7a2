namespace Ixtarex.Engine
{
    /// <summary>
    /// The antialiasing of render targets; crosses to the engine as its int value.
    /// </summary>
    public enum AntialiasingSetting
    {
    }
}
