/*
 * Holds thirty static string fields prefixed path_, none initialized, so each is null until
 * assigned. The names split into frame, goals, img and mission groups.
 */
namespace UserInterface.Assets;

public class menuPathToGlory {
  public static string path_frame_milestone;
  public static string path_frame_reward;
  public static string path_goals_frame_drake;
  public static string path_goals_frame_mission;
  public static string path_goals_frame_reward;
  public static string path_goals_frame_reward_completed;
  public static string path_goals_frame_reward_separator;
  public static string path_goals_icon_completed;
  /// <summary>
  /// The path_img_ fields run from archangel to timekeeper; spearman and spearman_fire are distinct
  /// fields.
  /// </summary>
  public static string path_img_archangel;
  public static string path_img_boonsister;
  public static string path_img_crystalPriest;
  public static string path_img_debuff;
  public static string path_img_drake;
  public static string path_img_grublin;
  public static string path_img_levelup;
  public static string path_img_spearman;
  public static string path_img_spearman_fire;
  public static string path_img_timekeeper;
  /// <summary>
  /// The path_mission_ group holds frame variants (background, empty, shadow) followed by img
  /// fields; each is a separate slot.
  /// </summary>
  public static string path_mission_frame;
  public static string path_mission_frame_background;
  public static string path_mission_frame_empty;
  public static string path_mission_frame_shadow;
  public static string path_mission_img_ascend;
  public static string path_mission_img_background;
  public static string path_mission_img_fusion;
  public static string path_mission_img_gear;
  public static string path_mission_img_missions;
  public static string path_mission_img_pathToGlory;
  public static string path_mission_img_shop;
  public static string path_mission_img_train;
}
