/*
 * Holds guild screen name strings as public static fields whose values repeat the field names
 * exactly. They fall into groups by prefix: buttons, create, home, icons, join, member, ranking
 * and upgrade. Each field is read at run time, so assigning a new value changes it for every later
 * reader.
 */
namespace UserInterface.Assets
{
	public class menuGuild
	{
		public static string guild_button_create = "guild_button_create";

		public static string guild_button_join = "guild_button_join";

		/// <summary>
		/// The join button has a separate _censored variant next to the plain join button.
		/// </summary>
		public static string guild_button_join_censored = "guild_button_join_censored";

		public static string guild_contextualMenu = "guild_contextualMenu";

		public static string guild_create_separator = "guild_create_separator";

		public static string guild_home_bg_dailyRewards = "guild_home_bg_dailyRewards";

		public static string guild_home_frame_banner = "guild_home_frame_banner";

		/// <summary>
		/// The check-in frame has a plain and a _selected name.
		/// </summary>
		public static string guild_home_frame_checkin = "guild_home_frame_checkin";

		public static string guild_home_frame_checkin_selected = "guild_home_frame_checkin_selected";

		public static string guild_home_frame_message = "guild_home_frame_message";

		public static string guild_home_separator = "guild_home_separator";

		public static string guild_home_title_separator = "guild_home_title_separator";

		public static string guild_icon_refresh = "guild_icon_refresh";

		public static string guild_icon_search = "guild_icon_search";

		public static string guild_join_frame = "guild_join_frame";

		public static string guild_join_frame_guildInfo = "guild_join_frame_guildInfo";

		public static string guild_join_frame_selected = "guild_join_frame_selected";

		/// <summary>
		/// Member frames: plain, rewards, rewards currency, rewards separator and selected.
		/// </summary>
		public static string guild_member_frame = "guild_member_frame";

		public static string guild_member_frame_rewards = "guild_member_frame_rewards";

		public static string guild_member_frame_rewards_currency = "guild_member_frame_rewards_currency";

		public static string guild_member_frame_rewards_separator = "guild_member_frame_rewards_separator";

		public static string guild_member_frame_selected = "guild_member_frame_selected";

		/// <summary>
		/// Ranking frames come in plain, bronze, gold, selected and silver, with no separator
		/// partners.
		/// </summary>
		public static string guild_ranking_frame = "guild_ranking_frame";

		public static string guild_ranking_frame_bronze = "guild_ranking_frame_bronze";

		public static string guild_ranking_frame_gold = "guild_ranking_frame_gold";

		public static string guild_ranking_frame_selected = "guild_ranking_frame_selected";

		public static string guild_ranking_frame_silver = "guild_ranking_frame_silver";

		/// <summary>
		/// The suffix BR is kept exactly as written in both the field name and its value.
		/// </summary>
		public static string guild_ranking_icon_BR = "guild_ranking_icon_BR";

		public static string guild_upgrade_arrow = "guild_upgrade_arrow";

		public static string guild_upgrade_currencySeparator = "guild_upgrade_currencySeparator";

		public static string guild_upgrade_frame = "guild_upgrade_frame";

		public static string guild_upgrade_frame_stats = "guild_upgrade_frame_stats";

		/// <summary>
		/// The bullet point icon has a plain and an _on name, with no _off counterpart.
		/// </summary>
		public static string guild_upgrade_icon_bulletpoint = "guild_upgrade_icon_bulletpoint";

		public static string guild_upgrade_icon_bulletpoint_on = "guild_upgrade_icon_bulletpoint_on";
	}
}
