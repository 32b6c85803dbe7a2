/*
 * Keeps the achievement and dailies screen name strings as public static fields, each holding a
 * string identical to its own field name, so code can use the field instead of retyping the
 * literal.
 */
namespace UserInterface.Assets
{
	public class menuAchievements
	{
		public static string achievement_frame_bundle = "achievement_frame_bundle";
		
		public static string achievement_frame_progressBar_empty = "achievement_frame_progressBar_empty";
		
		public static string achievement_frame_reward = "achievement_frame_reward";
		
		/// <summary>
		/// Five achievement icon names share one prefix and differ only in the last word.
		/// </summary>
		public static string achievement_icon_boss = "achievement_icon_boss";
		public static string achievement_icon_champion = "achievement_icon_champion";
		public static string achievement_icon_energy = "achievement_icon_energy";
		public static string achievement_icon_gear = "achievement_icon_gear";
		public static string achievement_icon_pvp = "achievement_icon_pvp";
		
		public static string dailies_frame_generic = "dailies_frame_generic";
		
		public static string dailies_frame_top = "dailies_frame_top";
		
		public static string dailies_frame_top_separator = "dailies_frame_top_separator";
	}
}
