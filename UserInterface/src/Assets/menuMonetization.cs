/*
 * Holds thirteen static string fields in two name groups, bingo_ and tle_, all null until
 * assigned. Within the bingo_ group the arrow and flare fields come in orange and purple, and the
 * frame fields add a blue one.
 */
namespace UserInterface.Assets;

public class menuMonetization {
  public static string bingo_arrow_orange;
  public static string bingo_arrow_purple;
  public static string bingo_flare_orange;
  public static string bingo_flare_purple;
  public static string bingo_frame_blue;
  public static string bingo_frame_orange;
  public static string bingo_frame_purple;
  public static string bingo_progressionFrame;
  /// <summary>
  /// The tle_ fields pair each frame or bar with a separate _background or _bg field.
  /// </summary>
  public static string tle_frame_progress;
  public static string tle_frame_progress_background;
  public static string tle_frame_reward;
  public static string tle_progressBar;
  public static string tle_progressBar_bg;
}
