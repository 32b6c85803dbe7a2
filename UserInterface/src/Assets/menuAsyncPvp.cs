/*
 * Holds asynchronous PvP screen name strings as public static fields whose values equal the field
 * names, grouped into bars, icons, portrait parts, a reward frame and the top bar.
 */
namespace UserInterface.Assets
{
	public class menuAsyncPvp
	{
		public static string pvp_genericBar = "pvp_genericBar";
		public static string pvp_genericBar_separation = "pvp_genericBar_separation";
		/// <summary>
		/// Most icon names come as a base name and an _off twin. pvp_icon_refresh is the one icon
		/// here with no _off entry.
		/// </summary>
		public static string pvp_icon_attack = "pvp_icon_attack";
		public static string pvp_icon_attack_off = "pvp_icon_attack_off";
		public static string pvp_icon_defense = "pvp_icon_defense";
		public static string pvp_icon_defense_off = "pvp_icon_defense_off";
		public static string pvp_icon_editDefense = "pvp_icon_editDefense";
		public static string pvp_icon_editDefense_off = "pvp_icon_editDefense_off";
		public static string pvp_icon_ranking = "pvp_icon_ranking";
		public static string pvp_icon_ranking_off = "pvp_icon_ranking_off";
		public static string pvp_icon_refresh = "pvp_icon_refresh";
		public static string pvp_icon_rewards = "pvp_icon_rewards";
		public static string pvp_icon_rewards_off = "pvp_icon_rewards_off";
		public static string pvp_icon_rival = "pvp_icon_rival";
		public static string pvp_icon_rival_off = "pvp_icon_rival_off";
		public static string pvp_portrait_background = "pvp_portrait_background";
		public static string pvp_portrait_stroke = "pvp_portrait_stroke";
		public static string pvp_reward_frame = "pvp_reward_frame";
		public static string pvp_topBar = "pvp_topBar";
		public static string pvp_topBar_rank_frame = "pvp_topBar_rank_frame";
		public static string pvp_topBar_separation = "pvp_topBar_separation";
	}
}
