/*
 * Holds 32 static string fields with faq, customareCare_ and settings_ names, all null until
 * assigned. The names are used as they stand. Readers share each value through menuSettings.
 */
namespace UserInterface.Assets;

public class menuSettings {
  public static string bg_faq;
  public static string btn_faq;
  public static string customareCare_bg;
  public static string customareCare_button;
  public static string customareCare_separator;
  public static string customareCare_submit_frame;
  public static string customareCare_submit_icon_pending;
  public static string customareCare_submit_icon_resolved;
  public static string settings_bg;
  /// <summary>
  /// The settings_btn_ fields come in _off and _on pairs for each service, giving eight fields.
  /// </summary>
  public static string settings_btn_facebook_off;
  public static string settings_btn_facebook_on;
  public static string settings_btn_sinaWeibo_off;
  public static string settings_btn_sinaWeibo_on;
  public static string settings_btn_twitch_off;
  public static string settings_btn_twitch_on;
  public static string settings_btn_weChat_off;
  public static string settings_btn_weChat_on;
  /// <summary>
  /// settings_checkbox_empty and settings_checkbox_full are two separate fields, and nothing here
  /// picks between them.
  /// </summary>
  public static string settings_checkbox_empty;
  public static string settings_checkbox_full;
  public static string settings_icon_facebook;
  public static string settings_icon_gameCenter;
  public static string settings_icon_googleplaygames;
  public static string settings_icon_msn;
  public static string settings_icon_sinaWeibo;
  public static string settings_icon_twitch;
  public static string settings_icon_weChat;
  public static string settings_iris_crowHag;
  public static string settings_separator;
  /// <summary>
  /// The slider group has empty and full backgrounds, a button and a gradient, four fields set
  /// independently.
  /// </summary>
  public static string settings_slider_bg_empty;
  public static string settings_slider_bg_full;
  public static string settings_slider_button;
  public static string settings_slider_gradient;
}
