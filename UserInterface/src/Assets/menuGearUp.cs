/*
 * Three gear upgrade name strings; none carries a gearUp prefix.
 */
namespace UserInterface.Assets
{
	public class menuGearUp
	{
		public static string item_ornament = "item_ornament";
		
		public static string stats_frame = "stats_frame";
		
		public static string stats_separation = "stats_separation";
	}
}
