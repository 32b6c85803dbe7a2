using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The time-limited event during which the heroes' subscription can be bought; its dates come from the
	/// game's time-limited events.
	/// </summary>
	public class HeroMatchersSubscriptionBuyEvent : GameTimeLimitedEvent
	{
		/// <summary>
		/// Whether such an event is running now in the game definition's time-limited events.
		/// </summary>
		public static bool IsActive()
		{
			GameObject definition = GameApplication.Instance == null ? null : GameApplication.Instance.GameDefinition;
			if (definition == null)
				return false;
			return definition.GetComponentsInChildren<GameTimeLimitedEventsComponent>().SelectMany(c => c.RunningEvents).OfType<HeroMatchersSubscriptionBuyEvent>().Any();
		}
	}
}
