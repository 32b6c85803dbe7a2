/*
 * Three static string fields with loading_ names, null until assigned and shared by every reader.
 */
namespace UserInterface.Assets;

public class menuLoadingScreens {
  public static string loading_arrow;
  public static string loading_dot;
  public static string loading_separator;
}
