/*
 * Holds in-battle HUD name strings as public static fields whose values equal the field names
 * exactly. The groups are life bars, boss bars, cancel and channeling bars, chase markers, combo
 * and cowboy skill gauges, damage indicators, drag zones, enemy life bars, buff frames, gauges,
 * icons, lock states, portrait parts, potion and rez parts, combat text, skill bars, tactical mode
 * and the timer. The fields are static and not const, so a reassigned value is seen by every later
 * reader.
 */
namespace UserInterface.Assets
{
	/// <summary>
	/// The class name is menuHUD although the file name is menuHud, so references must use the
	/// upper-case spelling.
	/// </summary>
	public class menuHUD
	{
		public static string dummy_toon = "dummy_toon";
		
		public static string fx_hud_arrow = "fx_hud_arrow";
		public static string hud_attack_VFX = "hud_attack_VFX";
		public static string hud_automod_off = "hud_automod_off";
		public static string hud_automod_on = "hud_automod_on";
		
		/// <summary>
		/// Life bar names: blocked, two empty variants, and green, red, special and yellow fills.
		/// </summary>
		public static string hud_bar_life_blocked = "hud_bar_life_blocked";
		public static string hud_bar_life_empty01 = "hud_bar_life_empty01";
		public static string hud_bar_life_empty02 = "hud_bar_life_empty02";
		public static string hud_bar_life_green = "hud_bar_life_green";
		public static string hud_bar_life_red = "hud_bar_life_red";
		public static string hud_bar_life_special = "hud_bar_life_special";
		public static string hud_bar_life_yellow = "hud_bar_life_yellow";
		
		/// <summary>
		/// The boss health bar frame and several boss life bar names have a _02 variant kept beside
		/// the plain one.
		/// </summary>
		public static string hud_boss_healthBarFrame = "hud_boss_healthBarFrame";
		public static string hud_boss_healthBarFrame_02 = "hud_boss_healthBarFrame_02";
		
		public static string hud_boss_lifeBar_blocked_full = "hud_boss_lifeBar_blocked_full";
		public static string hud_boss_lifeBar_full = "hud_boss_lifeBar_full";
		public static string hud_boss_lifeBar_full_02 = "hud_boss_lifeBar_full_02";
		public static string hud_boss_lifeBar_progress = "hud_boss_lifeBar_progress";
		public static string hud_boss_lifeBar_shield = "hud_boss_lifeBar_shield";
		
		/// <summary>
		/// The cancel name has grey and red variants.
		/// </summary>
		public static string hud_cancel_grey = "hud_cancel_grey";
		public static string hud_cancel_red = "hud_cancel_red";
		
		/// <summary>
		/// The channeling bar has empty and full names, spelled chanelingBar as given.
		/// </summary>
		public static string hud_chanelingBar_empty = "hud_chanelingBar_empty";
		public static string hud_chanelingBar_full = "hud_chanelingBar_full";
		
		/// <summary>
		/// Chase names cover bar empty, full and progress, plus block, boss, crystal and player
		/// icons. The block has an _02 twin, the boss and player icons have _arrow twins, and the
		/// crystal has a _red twin.
		/// </summary>
		public static string hud_chase_bar_empty = "hud_chase_bar_empty";
		public static string hud_chase_bar_full = "hud_chase_bar_full";
		public static string hud_chase_bar_progress = "hud_chase_bar_progress";
		public static string hud_chase_icon_block = "hud_chase_icon_block";
		public static string hud_chase_icon_block_02 = "hud_chase_icon_block_02";
		public static string hud_chase_icon_boss = "hud_chase_icon_boss";
		public static string hud_chase_icon_boss_arrow = "hud_chase_icon_boss_arrow";
		public static string hud_chase_icon_crystal = "hud_chase_icon_crystal";
		public static string hud_chase_icon_crystal_red = "hud_chase_icon_crystal_red";
		public static string hud_chase_icon_player = "hud_chase_icon_player";
		public static string hud_chase_icon_player_arrow = "hud_chase_icon_player_arrow";
		
		public static string hud_combo_empty = "hud_combo_empty";
		public static string hud_combo_full = "hud_combo_full";
		
		/// <summary>
		/// The cowboy group has one background and two numbered skills, each with empty and full
		/// names.
		/// </summary>
		public static string hud_cowboy_bg = "hud_cowboy_bg";
		public static string hud_cowboy_skill01_empty = "hud_cowboy_skill01_empty";
		public static string hud_cowboy_skill01_full = "hud_cowboy_skill01_full";
		public static string hud_cowboy_skill02_empty = "hud_cowboy_skill02_empty";
		public static string hud_cowboy_skill02_full = "hud_cowboy_skill02_full";
		
		/// <summary>
		/// The damage indicator arrow and frame each have a _blue variant, plus a low health name.
		/// </summary>
		public static string hud_dmgIndicator_arrow = "hud_dmgIndicator_arrow";
		public static string hud_dmgIndicator_arrow_blue = "hud_dmgIndicator_arrow_blue";
		public static string hud_dmgIndicator_frame = "hud_dmgIndicator_frame";
		public static string hud_dmgIndicator_frame_blue = "hud_dmgIndicator_frame_blue";
		public static string hud_dmgIndicator_low_health = "hud_dmgIndicator_low_health";
		
		/// <summary>
		/// Three drag zone names: handle, move and skill.
		/// </summary>
		public static string hud_dragzone_handle = "hud_dragzone_handle";
		
		public static string hud_dragzone_move = "hud_dragzone_move";
		
		public static string hud_dragzone_skill = "hud_dragzone_skill";
		
		/// <summary>
		/// Enemy life bars have two empty variants and full variants that are plain, blocked,
		/// green, red and white.
		/// </summary>
		public static string hud_enemy_lifeBar_empty = "hud_enemy_lifeBar_empty";
		public static string hud_enemy_lifeBar_emptyNoElement = "hud_enemy_lifeBar_emptyNoElement";
		public static string hud_enemy_lifeBar_full = "hud_enemy_lifeBar_full";
		public static string hud_enemy_lifeBar_full_blocked = "hud_enemy_lifeBar_full_blocked";
		public static string hud_enemy_lifeBar_full_green = "hud_enemy_lifeBar_full_green";
		public static string hud_enemy_lifeBar_full_red = "hud_enemy_lifeBar_full_red";
		public static string hud_enemy_lifeBar_full_white = "hud_enemy_lifeBar_full_white";
		
		/// <summary>
		/// Undispellable buff and debuff frames are two separate names.
		/// </summary>
		public static string hud_frame_buff_undispell = "hud_frame_buff_undispell";
		public static string hud_frame_debuff_undispell = "hud_frame_debuff_undispell";
		
		public static string hud_frame_killcount_portrait = "hud_frame_killcount_portrait";
		
		public static string hud_frame_killcount_versus = "hud_frame_killcount_versus";
		public static string hud_frame_objectives = "hud_frame_objectives";
		
		/// <summary>
		/// Gauges have empty, empty2, full, full2, full3 and level names; the numbers are part of
		/// the strings.
		/// </summary>
		public static string hud_gauge_empty = "hud_gauge_empty";
		public static string hud_gauge_empty2 = "hud_gauge_empty2";
		public static string hud_gauge_full = "hud_gauge_full";
		public static string hud_gauge_full2 = "hud_gauge_full2";
		public static string hud_gauge_full3 = "hud_gauge_full3";
		public static string hud_gauge_level = "hud_gauge_level";
		
		public static string hud_icon_crit = "hud_icon_crit";
		public static string hud_icon_crit_outline = "hud_icon_crit_outline";
		public static string hud_icon_death = "hud_icon_death"; 
		
		/// <summary>
		/// The potion icon has off and on names.
		/// </summary>
		public static string hud_icon_potion_off = "hud_icon_potion_off"; 
		public static string hud_icon_potion_on = "hud_icon_potion_on"; 
		public static string hud_icon_silence = "hud_icon_silence";
		
		public static string hud_lifeBar_shield = "hud_lifeBar_shield";
		
		/// <summary>
		/// Lock states come in grey, white and yellow.
		/// </summary>
		public static string hud_locked_grey = "hud_locked_grey";
		public static string hud_locked_white = "hud_locked_white";
		public static string hud_locked_yellow = "hud_locked_yellow";
		
		public static string hud_movePad_indicator = "hud_movePad_indicator";
		
		public static string hud_portrait_bar_hp_bg = "hud_portrait_bar_hp_bg";
		public static string hud_portrait_lowHP = "hud_portrait_lowHP";
		
		public static string hud_potion_background = "hud_potion_background";
		public static string hud_potion_background_quantity = "hud_potion_background_quantity";
		
		/// <summary>
		/// Rez names: background, indicator and a big portrait.
		/// </summary>
		public static string hud_rez_background = "hud_rez_background";
		public static string hud_rez_indicator = "hud_rez_indicator";
		public static string hud_rez_portrait_big = "hud_rez_portrait_big";
		
		/// <summary>
		/// Scrolling combat text element markers come in down and up variants.
		/// </summary>
		public static string hud_scrollingCombatText_element_down = "hud_scrollingCombatText_element_down";
		public static string hud_scrollingCombatText_element_up = "hud_scrollingCombatText_element_up";
		
		/// <summary>
		/// Skill bar names: two charge variants and a cooldown, followed by the top, top charge and
		/// top ultimate names.
		/// </summary>
		public static string hud_skill_bar_charge = "hud_skill_bar_charge";
		public static string hud_skill_bar_charge02 = "hud_skill_bar_charge02";
		public static string hud_skill_bar_cooldown = "hud_skill_bar_cooldown";
		
		public static string hud_skill_top = "hud_skill_top";
		public static string hud_skill_top_charge = "hud_skill_top_charge";
		public static string hud_skill_top_ultimate = "hud_skill_top_ultimate";
		public static string hud_sniper_bullet = "hud_sniper_bullet";
		
		/// <summary>
		/// Tactical mode has frame, glow, icon and separator names.
		/// </summary>
		public static string hud_tacticalMode_frame = "hud_tacticalMode_frame";
		public static string hud_tacticalMode_glow = "hud_tacticalMode_glow";
		public static string hud_tacticalMode_icon = "hud_tacticalMode_icon";
		public static string hud_tacticalMode_separator = "hud_tacticalMode_separator";
		
		public static string hud_timer_separator = "hud_timer_separator";
	}
}
