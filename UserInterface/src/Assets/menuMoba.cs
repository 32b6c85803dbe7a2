/*
 * Holds 49 public static string fields with no initializers, so each stays null until assigned.
 * Most names start with moba_ and then a segment such as loading, partyRoom, progression,
 * queuePopup or resultScreen; the last six instead start with Mvp_ or victory_screen_. Because the
 * fields are static and writable, one assignment is visible through menuMoba to every reader.
 */
namespace UserInterface.Assets;

public class menuMoba {
  public static string moba_btn_close;
  public static string moba_champion_select_free;
  public static string moba_chatFrame;
  public static string moba_frame_friendInvitation;
  public static string moba_icon_IA;
  /// <summary>
  /// The four loading fields (bg, circle, frame, frame_portrait) have no link to one another, so
  /// setting one leaves the other three null.
  /// </summary>
  public static string moba_loading_bg;
  public static string moba_loading_circle;
  public static string moba_loading_frame;
  public static string moba_loading_frame_portrait;
  public static string moba_partyRoom_bg;
  public static string moba_partyRoom_bgGlow;
  public static string moba_partyRoom_emptyFrame;
  public static string moba_partyRoom_emptyFrame_icon;
  public static string moba_partyRoom_frame;
  public static string moba_partyRoom_friendFrame;
  public static string moba_partyRoom_friendFrame_button;
  public static string moba_partyRoom_leftFrame;
  public static string moba_partyRoom_leftFrame_separator;
  public static string moba_partyRoom_portraitFrame;
  public static string moba_partyRoom_portrait_bg;
  public static string moba_partyRoom_tab_off;
  public static string moba_partyRoom_tab_on;
  public static string moba_progression_frame;
  public static string moba_progression_frame_claimed;
  public static string moba_progression_frame_orange;
  public static string moba_progression_separator;
  /// <summary>
  /// The queuePopup portrait has an _empty and a _ready field, and nothing here chooses between
  /// them.
  /// </summary>
  public static string moba_queuePopup;
  public static string moba_queuePopup_portrait_empty;
  public static string moba_queuePopup_portrait_ready;
  public static string moba_queuePopup_timer;
  public static string moba_queue_separator;
  /// <summary>
  /// The resultScreen kills, deaths and assists icons have counterparts of the same names in
  /// menuHUDmoba, but those are different fields in a different class and do not share values.
  /// </summary>
  public static string moba_resultScreen_bg_infos;
  public static string moba_resultScreen_bg_playerLeft;
  public static string moba_resultScreen_bg_playerRight;
  public static string moba_resultScreen_button_addFriend;
  public static string moba_resultScreen_icon_assists;
  public static string moba_resultScreen_icon_deaths;
  public static string moba_resultScreen_icon_kills;
  public static string moba_resultScreen_icon_timer;
  public static string moba_resultScreen_topframe;
  public static string moba_widget;
  public static string moba_widget_background;
  public static string moba_widget_no_cancel;
  /// <summary>
  /// The Mvp_ frames come as blue and red, each with a _2 variant, giving four separate fields.
  /// </summary>
  public static string Mvp_frame_blue;
  public static string Mvp_frame_blue_2;
  public static string Mvp_frame_red;
  public static string Mvp_frame_red_2;
  public static string victory_screen_frame_blue;
  public static string victory_screen_frame_red;
}
