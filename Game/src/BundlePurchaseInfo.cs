namespace Game
{
	/// <summary>
	/// A CRM bundle the player bought: its schedule, id, cost and the cost region map.
	/// </summary>
	public class BundlePurchaseInfo
	{
		public string CrmScheduleId { get; set; }
		public string BundleId { get; set; }
		public int Cost { get; set; }
		public string CostRegionMapId { get; set; }
	}
}
