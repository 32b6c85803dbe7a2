namespace Game
{
    /// <summary>
    /// A reward or shop item that analytics records as a currency income: the tracking currency
    /// and item it stands for, and whether it counts as a currency at all.
    /// </summary>
    public interface TrackableCurrency
    {
        Tracking.Currency CurrencyId { get; }

        Tracking.ItemName ItemName { get; }

        bool IsCurrency { get; }
    }
}
