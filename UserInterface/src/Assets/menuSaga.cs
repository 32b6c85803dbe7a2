/*
 * Two saga name strings, a portrait frame and a logo, each equal to its field name.
 */
namespace UserInterface.Assets
{
	public class menuSaga
	{
		public static string saga_frame_portrait = "saga_frame_portrait";
		public static string saga_logo = "saga_logo";
	}
}
