/*
 * Holds twelve static string fields prefixed mission_, all null until assigned. The blue and
 * orange variants of the locked icon and of the item glow, and the completed and completed_02
 * icons, are separate slots that are set independently.
 */
namespace UserInterface.Assets;

public class menuMissions {
  public static string mission_chapter_current;
  public static string mission_frame;
  public static string mission_frame_currentMission;
  public static string mission_frame_orange;
  public static string mission_icon_arrow;
  public static string mission_icon_completed;
  public static string mission_icon_completed_02;
  public static string mission_icon_locked_blue;
  public static string mission_icon_locked_orange;
  public static string mission_item_glow_blue;
  public static string mission_item_glow_orange;
  public static string mission_separator;
}
