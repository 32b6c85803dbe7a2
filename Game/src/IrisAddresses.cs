namespace Game
{
	/// <summary>
	/// The addresses of the redeem (coupon) service, set by the template of the running configuration, and
	/// the one in use.
	/// </summary>
	public class IrisAddresses
	{
		/// <summary>
		/// The service's addresses ("scheme://host[:port]").
		/// </summary>
		public string[] Addresses = new string[0];

		/// <summary>
		/// Index in Addresses of the address in use.
		/// </summary>
		public int CurrentIdx;
	}
}
