/*
 * Holds seven static string fields prefixed leaderboard_, among them bronze, silver, gold and
 * normal frame variants, all null until something assigns them.
 */
namespace UserInterface.Assets;

public class menuLeaderboards {
  public static string leaderboard_banner;
  public static string leaderboard_frame_bronze;
  public static string leaderboard_frame_gold;
  public static string leaderboard_frame_normal;
  public static string leaderboard_frame_normal_selected;
  public static string leaderboard_frame_silver;
  public static string leaderboard_separator;
}
