namespace Game
{
    /// <summary>
    /// A reward or shop item that analytics records as an item income under its tracking name.
    /// </summary>
    public interface TrackableItem
    {
        Tracking.ItemName TrackingId { get; }
    }
}
