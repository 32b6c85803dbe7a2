/*
 * Keeps fusion screen name strings as public static fields whose values equal the field names,
 * spelled as they stand.
 */
namespace UserInterface.Assets
{
	public class menuFusion
	{
		/// <summary>
		/// The combination path has off and on variants, stored as two names.
		/// </summary>
		public static string fusion_combinaison_path_off = "fusion_combinaison_path_off";
		public static string fusion_combinaison_path_on = "fusion_combinaison_path_on";
		public static string fusion_frame_add = "fusion_frame_add";
		public static string fusion_frame_infos = "fusion_frame_infos";
		public static string fusion_frame_separator = "fusion_frame_separator";
		public static string fusion_frame_title_combinaison = "fusion_frame_title_combinaison";
		public static string fusion_frame_title_combinaison_separator = "fusion_frame_title_combinaison_separator";
		public static string fusion_selectionGlow = "fusion_selectionGlow";
	}
}
