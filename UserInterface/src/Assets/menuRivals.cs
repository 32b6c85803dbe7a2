/*
 * Six static string fields with challenger_ and rivals_ names, each null until assigned.
 */
namespace UserInterface.Assets;

public class menuRivals {
  public static string challenger_frame;
  public static string challenger_frame_off;
  public static string rivals_frame_rewards;
  public static string rivals_icon_locked;
  public static string rivals_picture;
  public static string rivals_separator;
}
