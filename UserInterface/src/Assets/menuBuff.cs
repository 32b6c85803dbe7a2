/*
 * Two name strings, a buff frame and its separator, each equal to its field name.
 */
namespace UserInterface.Assets
{
	public class menuBuff
	{
		public static string buff_frame = "buff_frame";
		public static string buff_separator = "buff_separator";
	}
}
