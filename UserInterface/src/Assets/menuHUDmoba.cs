/*
 * Declares menuHUDmoba, a class made only of public static string fields whose names all begin
 * with hudmoba_, followed by a kind segment such as bg, btn, frame, glow, hpBar or icon. No field
 * has an initializer, and the class has no constructor or methods, so every field is null until
 * some code assigns it. Because the fields are static, one assignment is seen by every reader that
 * goes through the class name.
 */
namespace UserInterface.Assets;

/// <summary>
/// The class is not marked static, so it can be instantiated, but an instance carries no state of
/// its own; all access goes through the type, as in menuHUDmoba.hudmoba_icon_ping.
/// </summary>
public class menuHUDmoba {
  /// <summary>
  /// The fields are neither readonly nor const, so any code can overwrite them at any time, and a
  /// later write replaces the earlier value for every reader.
  /// </summary>
  public static string hudmoba_bg_commands;
  public static string hudmoba_bg_minimap;
  public static string hudmoba_bg_playerStats;
  public static string hudmoba_bg_portraits;
  public static string hudmoba_bg_portraits_enemy;
  public static string hudmoba_bg_score;
  public static string hudmoba_bg_settings;
  public static string hudmoba_btn_ping;
  public static string hudmoba_btn_shop;
  public static string hudmoba_btn_skillsMenu;
  public static string hudmoba_btn_statsPanel;
  public static string hudmoba_btn_target_buildings;
  public static string hudmoba_btn_target_minions;
  public static string hudmoba_frame_portrait;
  public static string hudmoba_frame_skillChoice;
  public static string hudmoba_frame_skillChoice_selected;
  /// <summary>
  /// glowBG_kill and glow_kill each come as a _blue and a _red field, and the class offers no
  /// lookup by color, so code that picks one by side has to name the field itself.
  /// </summary>
  public static string hudmoba_glowBG_generic;
  public static string hudmoba_glowBG_kill_blue;
  public static string hudmoba_glowBG_kill_red;
  public static string hudmoba_glow_kill_blue;
  public static string hudmoba_glow_kill_red;
  public static string hudmoba_hpBar_green;
  public static string hudmoba_hpBar_red;
  /// <summary>
  /// xpFrame_empty and xpFrame_empty02 are separate members, so assigning one leaves the other
  /// null.
  /// </summary>
  public static string hudmoba_hpBar_xpFrame_empty;
  public static string hudmoba_hpBar_xpFrame_empty02;
  public static string hudmoba_hpBar_xpFrame_full;
  public static string hudmoba_hpBar_yellow;
  public static string hudmoba_icon_attack;
  public static string hudmoba_icon_commands_attack;
  public static string hudmoba_icon_commands_chat;
  public static string hudmoba_icon_commands_defend;
  public static string hudmoba_icon_commands_rally;
  public static string hudmoba_icon_defend;
  public static string hudmoba_icon_kill_blue;
  public static string hudmoba_icon_kill_red;
  /// <summary>
  /// Most minimap icons come as _ally and _enemy pairs, and nexus and tower add an _empty third
  /// field; boss and miniboss instead pair with a _grey field.
  /// </summary>
  public static string hudmoba_icon_minimap_ally;
  public static string hudmoba_icon_minimap_boss;
  public static string hudmoba_icon_minimap_boss_grey;
  public static string hudmoba_icon_minimap_buffcamp;
  public static string hudmoba_icon_minimap_enemy;
  public static string hudmoba_icon_minimap_miniboss;
  public static string hudmoba_icon_minimap_miniboss_grey;
  public static string hudmoba_icon_minimap_neutralcamp;
  public static string hudmoba_icon_minimap_nexus_ally;
  public static string hudmoba_icon_minimap_nexus_empty;
  public static string hudmoba_icon_minimap_nexus_enemy;
  public static string hudmoba_icon_minimap_pickup;
  /// <summary>
  /// The ping_attack, ping_defend, ping_rally and ping_target fields share endings with
  /// hudmoba_icon_attack, _defend, _rally and _target, yet each is its own slot holding its own
  /// value.
  /// </summary>
  public static string hudmoba_icon_minimap_ping_attack;
  public static string hudmoba_icon_minimap_ping_defend;
  public static string hudmoba_icon_minimap_ping_rally;
  public static string hudmoba_icon_minimap_ping_target;
  public static string hudmoba_icon_minimap_portrait_ally;
  public static string hudmoba_icon_minimap_portrait_arrow_ally;
  public static string hudmoba_icon_minimap_portrait_arrow_enemy;
  public static string hudmoba_icon_minimap_portrait_arrow_player;
  public static string hudmoba_icon_minimap_portrait_enemy;
  public static string hudmoba_icon_minimap_portrait_player;
  public static string hudmoba_icon_minimap_tower_ally;
  public static string hudmoba_icon_minimap_tower_empty;
  public static string hudmoba_icon_minimap_tower_enemy;
  public static string hudmoba_icon_ping;
  public static string hudmoba_icon_playerKilled;
  public static string hudmoba_icon_playerStats_assists;
  public static string hudmoba_icon_playerStats_deaths;
  public static string hudmoba_icon_playerStats_kills;
  public static string hudmoba_icon_rally;
  /// <summary>
  /// The latency icons form a green, red and yellow trio, and this class holds no rule for choosing
  /// among them.
  /// </summary>
  public static string hudmoba_icon_settings_latency_green;
  public static string hudmoba_icon_settings_latency_red;
  public static string hudmoba_icon_settings_latency_yellow;
  public static string hudmoba_icon_settings_microphone;
  public static string hudmoba_icon_settings_options;
  public static string hudmoba_icon_settings_sounds;
  public static string hudmoba_icon_shopCurrency;
  public static string hudmoba_icon_target;
}
