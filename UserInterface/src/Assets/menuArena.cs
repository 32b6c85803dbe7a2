/*
 * Gathers arena screen name strings as public static string fields whose values repeat the field
 * names exactly. The fields are static and not const, so callers read the value at run time rather
 * than having it copied into their own compiled code. Any assignment to a field changes what every
 * later reader gets. Renaming a field with a refactoring tool leaves its string unchanged unless
 * the literal is edited too.
 */
namespace UserInterface.Assets
{
	public class menuArena
	{
		/// <summary>
		/// The attack names cover the league reward frame, the next-league frame with its
		/// separator, and the player frame with its reward and separator variants.
		/// </summary>
		public static string arena_attack_frame_leagueReward = "arena_attack_frame_leagueReward";
		public static string arena_attack_nextleagueFrame = "arena_attack_nextleagueFrame";
		public static string arena_attack_nextleagueFrame_separator = "arena_attack_nextleagueFrame_separator";
		public static string arena_attack_playerFrame = "arena_attack_playerFrame";
		public static string arena_attack_playerFrame_reward = "arena_attack_playerFrame_reward";
		public static string arena_attack_playerFrame_separator = "arena_attack_playerFrame_separator";
		/// <summary>
		/// The top background and its separator form one pair, and each half can be renamed without
		/// touching the other.
		/// </summary>
		public static string arena_bg_top = "arena_bg_top";
		public static string arena_bg_top_separator = "arena_bg_top_separator";
		public static string arena_defense_arrow = "arena_defense_arrow";
		public static string arena_defense_bg_leaderSkill = "arena_defense_bg_leaderSkill";
		public static string arena_defense_ornament = "arena_defense_ornament";
		public static string arena_defense_portraitBG = "arena_defense_portraitBG";
		public static string arena_hud_visor = "arena_hud_visor";
		/// <summary>
		/// Five mode icons (attack, challengers, guild, revenge, solo) share the arena_icon_
		/// prefix.
		/// </summary>
		public static string arena_icon_attack = "arena_icon_attack";
		public static string arena_icon_challengers = "arena_icon_challengers";
		public static string arena_icon_guild = "arena_icon_guild";
		public static string arena_icon_revenge = "arena_icon_revenge";
		public static string arena_icon_solo = "arena_icon_solo";
		public static string arena_leaderSkill_empty = "arena_leaderSkill_empty";
		/// <summary>
		/// Six league frame variants (plain, current, guild, guild current, requirements, reward)
		/// plus a frame separator. arena_leagues_separator is a distinct name without "frame" in
		/// it.
		/// </summary>
		public static string arena_leagues_frame = "arena_leagues_frame";
		public static string arena_leagues_frame_current = "arena_leagues_frame_current";
		public static string arena_leagues_frame_guild = "arena_leagues_frame_guild";
		public static string arena_leagues_frame_guild_current = "arena_leagues_frame_guild_current";
		public static string arena_leagues_frame_requirements = "arena_leagues_frame_requirements";
		public static string arena_leagues_frame_reward = "arena_leagues_frame_reward";
		public static string arena_leagues_frame_separator = "arena_leagues_frame_separator";
		public static string arena_leagues_separator = "arena_leagues_separator";
		/// <summary>
		/// Five ranking frame variants (bronze, gold, normal, selected, silver) are each followed
		/// by a matching _separator name. Changing the value of one half of a pair does not change
		/// the other.
		/// </summary>
		public static string arena_ranking_frame_bronze = "arena_ranking_frame_bronze";
		public static string arena_ranking_frame_bronze_separator = "arena_ranking_frame_bronze_separator";
		public static string arena_ranking_frame_gold = "arena_ranking_frame_gold";
		public static string arena_ranking_frame_gold_separator = "arena_ranking_frame_gold_separator";
		public static string arena_ranking_frame_normal = "arena_ranking_frame_normal";
		public static string arena_ranking_frame_normal_separator = "arena_ranking_frame_normal_separator";
		public static string arena_ranking_frame_selected = "arena_ranking_frame_selected";
		public static string arena_ranking_frame_selected_separator = "arena_ranking_frame_selected_separator";
		public static string arena_ranking_frame_silver = "arena_ranking_frame_silver";
		public static string arena_ranking_frame_silver_separator = "arena_ranking_frame_silver_separator";
		/// <summary>
		/// The revenge frame closes the list with its own separator partner.
		/// </summary>
		public static string arena_revenge_frame = "arena_revenge_frame";
		public static string arena_revenge_frame_separator = "arena_revenge_frame_separator";
	}
}
