namespace Game
{
	/// <summary>
	/// A CRM bundle on offer (the starter pack): its schedule, id, cost and the cost region map, whether
	/// it is active, and the section of the shop it sits in.
	/// </summary>
	public class BundleInfo
	{
		public string ScheduleId { get; set; }
		public string bundleId { get; set; }
		public int cost { get; set; }
		public string costRegionMapId { get; set; }
		public bool active { get; set; }
		public string sectionName { get; set; }
	}
}
