/*
 * Three dialog name strings, each identical to its field name, including the stretchable frame
 * spelled as given.
 */
namespace UserInterface.Assets
{
	public class menuDialog
	{
		public static string dialog_frame_championName = "dialog_frame_championName";
		public static string dialog_frame_glow = "dialog_frame_glow";
		public static string dialog_frame_strechable = "dialog_frame_strechable";
	}
}
