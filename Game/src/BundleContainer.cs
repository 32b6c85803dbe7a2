using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The CRM's bundles (kept as the CRM component's data, GetCRMData): the pack on offer now.
	/// </summary>
	public class BundleContainer
	{
		public BundleInfo CurrentPack { get; set; }
	}

	public static class BundleContainerExtensions
	{
		/// <summary>
		/// The section of the shop the bundle sits in (its id when none is given).
		/// </summary>
		public static string GetBundleSectionName(this CRMComponent crm, BundleInfo bundle)
		{
			return string.IsNullOrEmpty(bundle.sectionName) ? bundle.bundleId : bundle.sectionName;
		}
	}
}
