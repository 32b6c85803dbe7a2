/*
 * Holds 45 static string fields grouped by the boss_, champion_ and worldMap_ prefixes, plus
 * frame_rewards, and none is initialized, so each reads null until assigned. menuSlabs declares a
 * field with the same name, frame_rewards, and the two hold separate values. Being static and
 * writable, every field is shared through menuWorldMap by all readers.
 */
namespace UserInterface.Assets;

public class menuWorldMap {
  public static string boss_bg_events;
  public static string boss_event_separator;
  public static string boss_icon_dark;
  public static string boss_icon_fire;
  public static string boss_icon_light;
  public static string boss_icon_nature;
  public static string boss_icon_water;
  /// <summary>
  /// The bulldemon images come in dark, fire, light, nature, water and neutral forms, six fields
  /// that the boss_icon_ element fields above, which have no neutral form, do not match one for
  /// one.
  /// </summary>
  public static string boss_img_bulldemon_dark;
  public static string boss_img_bulldemon_fire;
  public static string boss_img_bulldemon_light;
  public static string boss_img_bulldemon_nature;
  public static string boss_img_bulldemon_neutral;
  public static string boss_img_bulldemon_water;
  public static string boss_img_dragon;
  public static string boss_img_maikyo;
  public static string boss_img_maikyo_chinese;
  public static string boss_img_outer;
  public static string boss_img_spider;
  public static string boss_img_vampire;
  /// <summary>
  /// Each champion_img_ field pairs a character name with an element word, and archerGirl_dark also
  /// has a _chinese variant.
  /// </summary>
  public static string champion_img_archerGirl_dark;
  public static string champion_img_archerGirl_dark_chinese;
  public static string champion_img_basilisk_fire;
  public static string champion_img_psychomancer_water;
  public static string champion_img_raptor_nature;
  public static string frame_rewards;
  public static string worldMap_frame_border;
  public static string worldMap_frame_boss;
  public static string worldMap_icon_lore;
  public static string worldMap_img_collectorsPit;
  public static string worldMap_mission_frame;
  public static string worldMap_path_blue;
  public static string worldMap_path_blue_boss;
  public static string worldMap_path_blue_boss_locked;
  public static string worldMap_path_glow;
  public static string worldMap_path_icon_lock;
  /// <summary>
  /// worldMap_path_icon_slot_01 to slot_06 are six separate fields, not an array, so a slot number
  /// from 1 to 6 must be mapped to its field name by the caller.
  /// </summary>
  public static string worldMap_path_icon_slot_01;
  public static string worldMap_path_icon_slot_02;
  public static string worldMap_path_icon_slot_03;
  public static string worldMap_path_icon_slot_04;
  public static string worldMap_path_icon_slot_05;
  public static string worldMap_path_icon_slot_06;
  public static string worldMap_path_orange;
  public static string worldMap_path_orange_boss;
  public static string worldMap_separator;
  public static string worldMap_separator_02;
}
