/*
 * Eleven static string fields with gamepad_, hud_ and tutorial_ names, all null until assigned.
 * tutorial_boonSister_chinese is a separate field from tutorial_boonSister.
 */
namespace UserInterface.Assets;

public class menuTutorial {
  public static string gamepad_general;
  public static string gamepad_layout;
  public static string gamepad_pve;
  public static string gamepad_pvp;
  public static string hud_hand;
  public static string tutorial_bark;
  public static string tutorial_boonSister;
  public static string tutorial_boonSister_chinese;
  public static string tutorial_glow;
  public static string tutorial_highlight_corner;
  public static string tutorial_highlight_rounded;
}
