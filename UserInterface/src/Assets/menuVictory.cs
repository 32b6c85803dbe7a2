/*
 * Twelve static string fields with defeat_, reward_ and victory_ names, all null until assigned.
 * victory_xpBar_empty and victory_xpBar_full are separate fields, and there is no victory_bg
 * without a number suffix.
 */
namespace UserInterface.Assets;

public class menuVictory {
  public static string defeat_bg;
  public static string reward_bg;
  public static string reward_bg_stats;
  public static string reward_bottom;
  public static string reward_glow;
  public static string reward_top;
  public static string victory_bg_02;
  public static string victory_bg_03;
  public static string victory_decoration;
  public static string victory_separator;
  public static string victory_xpBar_empty;
  public static string victory_xpBar_full;
}
