/*
 * Holds guild war name strings as public static fields whose values equal the field names. The
 * groups are attack and battle frames, navigation buttons, defense frames, guardian skill parts,
 * hub bars and widgets, HUD death and score pieces, battle result icons, result screen parts, war
 * logs, map tiles and the S-numbered entries. The fields are static and not const, so a reassigned
 * value is seen by all later readers.
 */
namespace UserInterface.Assets
{
	public class menuGuildwars
	{
		public static string guildwars_attack_battle_frame = "guildwars_attack_battle_frame";
		public static string guildwars_attack_battle_topFrame = "guildwars_attack_battle_topFrame";
		public static string guildwars_attack_log_attackBG = "guildwars_attack_log_attackBG";
		public static string guildwars_attack_log_frame = "guildwars_attack_log_frame";
		public static string guildwars_attack_log_separator = "guildwars_attack_log_separator";
		/// <summary>
		/// Six buttons share guildwars_btn_: battles, defense, guardian, main, shop and warlogs.
		/// </summary>
		public static string guildwars_battle_buttonFrame = "guildwars_battle_buttonFrame";
		public static string guildwars_battle_defeat = "guildwars_battle_defeat";
		public static string guildwars_battle_victory = "guildwars_battle_victory";
		public static string guildwars_btn_battles = "guildwars_btn_battles";
		public static string guildwars_btn_defense = "guildwars_btn_defense";
		public static string guildwars_btn_guardian = "guildwars_btn_guardian";
		public static string guildwars_btn_main = "guildwars_btn_main";
		public static string guildwars_btn_shop = "guildwars_btn_shop";
		public static string guildwars_btn_warlogs = "guildwars_btn_warlogs";
		public static string guildwars_contribution_frame = "guildwars_contribution_frame";
		public static string guildwars_defense_defenseFrame = "guildwars_defense_defenseFrame";
		/// <summary>
		/// Defense frames have a plain and a 02 variant, with the number part of the string.
		/// </summary>
		public static string guildwars_defense_defenseFrame02 = "guildwars_defense_defenseFrame02";
		public static string guildwars_defense_separator = "guildwars_defense_separator";
		public static string guildwars_frame_skillDetails = "guildwars_frame_skillDetails";
		public static string guildwars_guardian_frame_level = "guildwars_guardian_frame_level";
		public static string guildwars_guardian_iconLocked = "guildwars_guardian_iconLocked";
		public static string guildwars_guardian_icon_skillDetails = "guildwars_guardian_icon_skillDetails";
		public static string guildwars_guardian_skillFrame = "guildwars_guardian_skillFrame";
		public static string guildwars_guardian_skillFrame_selected = "guildwars_guardian_skillFrame_selected";
		public static string guildwars_guardian_skillLevelFrame = "guildwars_guardian_skillLevelFrame";
		public static string guildwars_guardian_skill_bg = "guildwars_guardian_skill_bg";
		/// <summary>
		/// The guardian skill background has plain, locked, separator and unlocked names.
		/// </summary>
		public static string guildwars_guardian_skill_bg_locked = "guildwars_guardian_skill_bg_locked";
		public static string guildwars_guardian_skill_bg_separator = "guildwars_guardian_skill_bg_separator";
		public static string guildwars_guardian_skill_bg_unlocked = "guildwars_guardian_skill_bg_unlocked";
		public static string guildwars_guardian_skill_btn = "guildwars_guardian_skill_btn";
		public static string guildwars_hub_bg_currencies = "guildwars_hub_bg_currencies";
		public static string guildwars_hub_frame_fights = "guildwars_hub_frame_fights";
		public static string guildwars_hub_frame_player = "guildwars_hub_frame_player";
		public static string guildwars_hub_frame_player_separator = "guildwars_hub_frame_player_separator";
		public static string guildwars_hub_frame_timer = "guildwars_hub_frame_timer";
		/// <summary>
		/// The hub HP bars come in empty and full pairs, one general and one for the player, plus a
		/// limit icon.
		/// </summary>
		public static string guildwars_hub_hpBar_empty = "guildwars_hub_hpBar_empty";
		public static string guildwars_hub_hpBar_full = "guildwars_hub_hpBar_full";
		public static string guildwars_hub_hpBar_icon_limit = "guildwars_hub_hpBar_icon_limit";
		public static string guildwars_hub_hpBar_player_empty = "guildwars_hub_hpBar_player_empty";
		public static string guildwars_hub_hpBar_player_full = "guildwars_hub_hpBar_player_full";
		public static string guildwars_hub_navigation_bg = "guildwars_hub_navigation_bg";
		public static string guildwars_hub_widget_bg = "guildwars_hub_widget_bg";
		/// <summary>
		/// The widget background also has a plain and a 02 variant.
		/// </summary>
		public static string guildwars_hub_widget_bg02 = "guildwars_hub_widget_bg02";
		public static string guildwars_hud_death_bg = "guildwars_hud_death_bg";
		/// <summary>
		/// Three death icons, green, red and yellow, plus a shared background above them.
		/// </summary>
		public static string guildwars_hud_icon_death_green = "guildwars_hud_icon_death_green";
		public static string guildwars_hud_icon_death_red = "guildwars_hud_icon_death_red";
		public static string guildwars_hud_icon_death_yellow = "guildwars_hud_icon_death_yellow";
		public static string guildwars_hud_scoreFrame = "guildwars_hud_scoreFrame";
		/// <summary>
		/// Blue and red scores each have a filled and an _empty name.
		/// </summary>
		public static string guildwars_hud_score_blue = "guildwars_hud_score_blue";
		public static string guildwars_hud_score_blue_empty = "guildwars_hud_score_blue_empty";
		public static string guildwars_hud_score_red = "guildwars_hud_score_red";
		public static string guildwars_hud_score_red_empty = "guildwars_hud_score_red_empty";
		/// <summary>
		/// Battle icons: plain, empty, loss, tie and win.
		/// </summary>
		public static string guildwars_icon_battle = "guildwars_icon_battle";
		public static string guildwars_icon_battle_empty = "guildwars_icon_battle_empty";
		public static string guildwars_icon_battle_loss = "guildwars_icon_battle_loss";
		public static string guildwars_icon_battle_tie = "guildwars_icon_battle_tie";
		public static string guildwars_icon_battle_win = "guildwars_icon_battle_win";
		public static string guildwars_icon_resultScreen_death = "guildwars_icon_resultScreen_death";
		public static string guildwars_icon_selected = "guildwars_icon_selected";
		public static string guildwars_mainMenu_icon_attack = "guildwars_mainMenu_icon_attack";
		public static string guildwars_mainMenu_icon_defense = "guildwars_mainMenu_icon_defense";
		public static string guildwars_resultScreen_bg = "guildwars_resultScreen_bg";
		public static string guildwars_resultScreen_rewardFrame = "guildwars_resultScreen_rewardFrame";
		public static string guildwars_warlogs_frame = "guildwars_warlogs_frame";
		public static string guildwars_warlogs_hpBar = "guildwars_warlogs_hpBar";
		public static string guildwars_warlogs_reward_frame = "guildwars_warlogs_reward_frame";
		/// <summary>
		/// guildwar_trophy uses the singular prefix, which differs from the guildwars_ fields
		/// around it.
		/// </summary>
		public static string guildwar_trophy = "guildwar_trophy";
		/// <summary>
		/// Three map_guild names: end, start and tile.
		/// </summary>
		public static string map_guild_end = "map_guild_end";
		public static string map_guild_start = "map_guild_start";
		public static string map_guild_tile = "map_guild_tile";
		/// <summary>
		/// Four S-numbered entries, 0 to 3, each with an _h and an _injured name; the values match
		/// the field names exactly.
		/// </summary>
		public static string S0_h = "S0_h";
		public static string S0_injured = "S0_injured";
		public static string S1_h = "S1_h";
		public static string S1_injured = "S1_injured";
		public static string S2_h = "S2_h";
		public static string S2_injured = "S2_injured";
		public static string S3_h = "S3_h";
		public static string S3_injured = "S3_injured";
	}
}
