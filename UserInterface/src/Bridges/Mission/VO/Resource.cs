namespace UserInterface.Bridges.Mission.VO
{
	/// <summary>
	/// A resource a mission drops.
	/// </summary>
	public class Resource
	{
		/// <summary>
		/// The kind of a dropped resource, as its info pop-up shows it.
		/// </summary>
		public enum ResourceType
		{
			CURRENCY_SOFT,
			CHAMPION,
			GEAR
		}
	}
}
