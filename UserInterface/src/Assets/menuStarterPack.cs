/*
 * Seven static string fields for multipack_, pack01_ and pack02_, the last two groups each having
 * bg, gemFrame and separator fields; all are null until assigned.
 */
namespace UserInterface.Assets;

public class menuStarterPack {
  public static string multipack_bg;
  public static string pack01_bg;
  public static string pack01_gemFrame;
  public static string pack01_separator;
  public static string pack02_bg;
  public static string pack02_gemFrame;
  public static string pack02_separator;
}
