namespace Ixtarex.Engine
{
    /// <summary>
    /// The network a connectivity event of the tracking is about; the values are the native ones.
    /// </summary>
    public enum ConnectivityType
    {
        None,
        Wifi,
        Cellular,
    }

    /// <summary>
    /// Whether that network connected or was lost.
    /// </summary>
    public enum ConnectivityStatus
    {
        Connected,
        Disconnected,
    }
}
