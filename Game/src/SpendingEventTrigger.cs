using System;

namespace Game
{
	/// <summary>
	/// Something the player did that the running spending events count, set on the profile's
	/// SpendingEventInfo: currency spent, or a match ended.
	/// </summary>
	public class SpendingEventTrigger
	{
		private readonly Action<PlayerProfileComponent> apply;

		private SpendingEventTrigger(Action<PlayerProfileComponent> apply)
		{
			this.apply = apply;
		}

		/// <summary>
		/// That quantity of the currency was spent.
		/// </summary>
		public static SpendingEventTrigger SpendExcessCurrencies(string currency, int quantity)
		{
			return new SpendingEventTrigger(profile => profile.UpdateSpentCurrencies(currency, quantity));
		}

		/// <summary>
		/// A MOBA match ended (won or not, left unfinished, or played inactive): the events that give
		/// points for playing a MOBA battle count it.
		/// </summary>
		public static SpendingEventTrigger MatchEnd(bool win, bool unfinished = false, bool lowHealth = false)
		{
			return new SpendingEventTrigger(profile => profile.UpdateActionPoints(PlayerProfileComponent.PointActions.PlayingMobaBattle));
		}

		internal void Apply(PlayerProfileComponent profile)
		{
			apply(profile);
		}
	}
}
