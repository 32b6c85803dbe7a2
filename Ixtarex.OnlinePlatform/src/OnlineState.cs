namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Whether a social profile is known online: connected once read from the social service.
    /// </summary>
    public enum OnlineState
    {
        Disconnected,
        Connected,
    }
}
