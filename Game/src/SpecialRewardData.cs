using System;

namespace Game
{
	/// <summary>
	/// Data shared by the special rewards (inventory expansion, resets, datacenter).
	/// </summary>
	public static class SpecialRewardData
	{
		/// <summary>
		/// The tracking source of a special reward: the income source its id names (the default
		/// when the id names none).
		/// </summary>
		public static TrackingSource GetSource(string id)
		{
			Tracking.IncomeSource from;
			Enum.TryParse<Tracking.IncomeSource>(id, true, out from);
			return new TrackingSource { From = from };
		}
	}
}
