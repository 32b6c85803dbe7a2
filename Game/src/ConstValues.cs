using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The shop's values the profile's bought-items limits read, set by the template of the object that
	/// carries it (the game definition): the ids of the boosts bought once a day / a week, and the grace the
	/// CRM gives a date-limited item after its end. The running one is Instance.
	/// </summary>
	[Component("Meta/ConstValues", false)]
	public class ConstValues : RunningInstanceComponent<ConstValues>
	{
		public string boostKeyInfiniteDaily;
		public string boostKeyInfiniteWeekly;

		/// <summary>
		/// Milliseconds.
		/// </summary>
		public double crmGracePeriod;

		/// <summary>
		/// The id of the boost bought once a day (null without the values).
		/// </summary>
		public static string BOOST_KEY_INFINITE_DAILY
		{
			get { return Instance != null ? Instance.boostKeyInfiniteDaily : null; }
		}

		/// <summary>
		/// The id of the boost bought once a week (null without the values).
		/// </summary>
		public static string BOOST_KEY_INFINITE_WEEKLY
		{
			get { return Instance != null ? Instance.boostKeyInfiniteWeekly : null; }
		}

		/// <summary>
		/// The CRM's grace after a date-limited item's end, in milliseconds (0 without the values).
		/// </summary>
		public static double CRM_GRACE_PERIOD
		{
			get { return Instance != null ? Instance.crmGracePeriod : 0; }
		}
	}
}
