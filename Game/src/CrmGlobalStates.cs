namespace Game
{
	/// <summary>
	/// The CRM's global states the profile reads (kept as the CRM component's data, GetCRMData).
	/// </summary>
	public class CrmGlobalStates
	{
		/// <summary>
		/// Whether the starter pack is on offer.
		/// </summary>
		public bool isStarterPackActive { get; set; }
	}
}
