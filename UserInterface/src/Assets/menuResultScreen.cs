/*
 * Holds 31 static string fields, all null at start: two prefixed resultScreen_, and the rest
 * prefixed strength_, split into numbered frames and named icons. The fields are static and
 * writable, so a single assignment is shared by all readers.
 */
namespace UserInterface.Assets;

public class menuResultScreen {
  public static string resultScreen_frame_infos;
  public static string resultScreen_separator;
  /// <summary>
  /// strength_frame_0 to strength_frame_4 are five separate fields, not an array, so code that
  /// picks a frame from a number from 0 to 4 has to map it to the matching name itself.
  /// </summary>
  public static string strength_frame_0;
  public static string strength_frame_1;
  public static string strength_frame_2;
  public static string strength_frame_3;
  public static string strength_frame_4;
  /// <summary>
  /// The strength_icon_ fields end in twenty-four different words, from adventure to spider, and
  /// there is no lookup from word to field here.
  /// </summary>
  public static string strength_icon_adventure;
  public static string strength_icon_always;
  public static string strength_icon_anywhere;
  public static string strength_icon_arenadefense;
  public static string strength_icon_arenaoffense;
  public static string strength_icon_bestingame;
  public static string strength_icon_blitz;
  public static string strength_icon_bullall;
  public static string strength_icon_coopdragon;
  public static string strength_icon_dragon;
  public static string strength_icon_early;
  public static string strength_icon_farmer;
  public static string strength_icon_food;
  public static string strength_icon_great;
  public static string strength_icon_late;
  public static string strength_icon_materialfusion;
  public static string strength_icon_materialpromotion;
  public static string strength_icon_materialskillup;
  public static string strength_icon_materialtraining;
  public static string strength_icon_mid;
  public static string strength_icon_moba;
  public static string strength_icon_musthave;
  public static string strength_icon_outer;
  public static string strength_icon_spider;
}
