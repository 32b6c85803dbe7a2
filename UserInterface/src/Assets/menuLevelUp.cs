/*
 * Three static string fields with levelup_ names, each null until assigned.
 */
namespace UserInterface.Assets;

public class menuLevelUp {
  public static string levelup_rewardsBg;
  public static string levelup_spark_01;
  public static string levelup_spark_02;
}
