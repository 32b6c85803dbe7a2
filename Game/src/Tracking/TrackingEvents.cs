/*
 * Tracked event kinds numbered 0 to 5; CurrencySpent is the default.
 */
namespace Game.Tracking
{
	public enum TrackingEvents
	{
		CurrencySpent,
		TeamEquipped,
		SingleMissionPlayed,
		Progression,
		CurrencyIncomes,
		VisitScreen,
	}
}
