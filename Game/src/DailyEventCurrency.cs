using System;
using System.Linq;
using Ixtarex.Collections;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A count the profile keeps that is renewed (back to none) at its renewal time: how much of a
	/// capped event currency the player received this server day.
	/// </summary>
	public class ProfileSequence
	{
		public string Id;
		public int CurrentValue;
		public DateTime RenewalTime;
	}

	/// <summary>
	/// The daily counts of the event currencies that have a daily cap, kept in the local player's
	/// SequenceList.
	/// </summary>
	public static class DailyEventCurrency
	{
		/// <summary>
		/// The index in the SequenceList of each capped event currency's count, by currency id: each
		/// capped currency of the running events gets its count, and a count whose renewal time has
		/// come is renewed.
		/// </summary>
		public static TypedObjectView<int> SequenceId
		{
			get
			{
				PlayerProfileComponent profile = PlayerProfileComponent.Instance;
				DateTime now = GameApplication.Instance.ServerTime;
				foreach (string id in SpendingEventInfo.EventCurrenciesWithRenewalTime.Keys)
				{
					if (!profile.SequenceList.Exists(s => s.Id == id))
						profile.SequenceList.Add(new ProfileSequence { Id = id, RenewalTime = now.Date.AddDays(1) });
				}
				foreach (ProfileSequence sequence in profile.SequenceList.Where(s => now >= s.RenewalTime))
					profile.SpendingEventInfo.SkipEventCurrencyRenewal(sequence);
				return new TypedObjectView<int>(Enumerable.Range(0, profile.SequenceList.Count), i => profile.SequenceList[i].Id);
			}
		}
	}
}
