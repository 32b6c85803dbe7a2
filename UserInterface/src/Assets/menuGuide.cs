/*
 * Holds guide screen name strings, including three snk_meter names that do not share the guide_
 * prefix.
 */
namespace UserInterface.Assets
{
	public class menuGuide
	{
		public static string guide_bg = "guide_bg";
		public static string guide_frame_topic = "guide_frame_topic";
		public static string guide_frame_topic_selected = "guide_frame_topic_selected";
		public static string snk_meter_empty = "snk_meter_empty";
		public static string snk_meter_hyperdrive = "snk_meter_hyperdrive";
		public static string snk_meter_stock = "snk_meter_stock";
	}
}
