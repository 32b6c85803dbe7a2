namespace UserInterface.Application
{
    /// <summary>
    /// The notices the UI posts through the NotificationCenter.
    /// </summary>
    public enum ApplicationNotificationType
    {
        ItemsStageViewportSizeHasChanged
    }
}
