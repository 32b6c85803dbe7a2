namespace Ixtarex.Engine
{
    /// <summary>
    /// The transports a player's messages travel on; Inbox is the messaging service's inbox.
    /// </summary>
    public enum MessagingTransportType
    {
        Inbox,
    }
}
