/*
 * Holds eighteen static string fields prefixed popup_, all null until assigned and visible
 * process-wide through menuPopup. Several come in base and variant pairs, such as boonSister and
 * boonSister_chinese, or glow_legalAge and glow02_legalAge.
 */
namespace UserInterface.Assets;

public class menuPopup {
  public static string popup_boonSister;
  public static string popup_boonSister_chinese;
  public static string popup_bulletPoint;
  public static string popup_championDetails_separator;
  public static string popup_disconnected_frame;
  public static string popup_doubleReward_frame;
  public static string popup_doubleReward_frame_currency;
  public static string popup_facebook_login;
  public static string popup_facebook_login_separator;
  public static string popup_glow02_legalAge;
  public static string popup_glow_legalAge;
  public static string popup_img_moba;
  public static string popup_leader;
  public static string popup_maskGradient;
  public static string popup_mysteriousGacha_frame;
  public static string popup_notifications;
  /// <summary>
  /// popup_strechable and popup_strechable_02 are two independent fields, and the names are used as
  /// written.
  /// </summary>
  public static string popup_strechable;
  public static string popup_strechable_02;
}
