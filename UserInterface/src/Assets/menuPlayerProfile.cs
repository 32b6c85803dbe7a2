/*
 * Four static string fields prefixed playerProfile_, each null until assigned.
 */
namespace UserInterface.Assets;

public class menuPlayerProfile {
  public static string playerProfile_avatar_edit;
  public static string playerProfile_frame_arena;
  public static string playerProfile_separator01;
  public static string playerProfile_separator02;
}
