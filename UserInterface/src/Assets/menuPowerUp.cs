/*
 * Three static string fields prefixed powerUp_, each null until assigned.
 */
namespace UserInterface.Assets;

public class menuPowerUp {
  public static string powerUp_expBar_background;
  public static string powerUp_expBar_fill;
  public static string powerUp_statArrow;
}
