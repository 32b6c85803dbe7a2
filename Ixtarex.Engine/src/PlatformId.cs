namespace Ixtarex.Engine
{
    /// <summary>
    /// The platform the native engine runs on, as its integer value (GameApplication_GetPlatformId).
    /// </summary>
    public enum PlatformId
    {
    }
}
