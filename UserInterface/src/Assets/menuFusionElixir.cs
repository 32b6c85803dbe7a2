/*
 * Four elixir name strings (action and list frames, result and selection glows), each equal to its
 * field name.
 */
namespace UserInterface.Assets
{
	public class menuFusionElixir
	{
		public static string elixir_frame_action = "elixir_frame_action";

		public static string elixir_frame_list = "elixir_frame_list";

		public static string elixir_resultGlow = "elixir_resultGlow";

		public static string elixir_selectionGlow = "elixir_selectionGlow";
	}
}
