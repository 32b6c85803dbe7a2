/*
 * Ten static string fields, all null until assigned. They include icon_leader and icon_btn_leader
 * as distinct fields, and teamSelect_bg and teamSelect_bg_02 as separate slots.
 */
namespace UserInterface.Assets;

public class menuTeamSelection {
  public static string bg_winStreak;
  public static string frame_portrait_selected;
  public static string icon_btn_leader;
  public static string icon_leader;
  public static string icon_lock;
  public static string icon_vs;
  public static string img_bossDeco;
  public static string teamSelect_bg;
  public static string teamSelect_bg_02;
  public static string teamSelect_elementWheel;
}
