namespace Game.Tracking
{
	public enum TrackingEvents
	{
		CurrencySpent,
	}
}
