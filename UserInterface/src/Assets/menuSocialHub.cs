/*
 * Holds 38 static string fields with playerInfo_ and socialHub_ names, none initialized, so all
 * are null until assigned. The socialHub_ names split into btn, frame and icon groups. Because the
 * fields are static and writable, a value assigned once is read by every caller through
 * menuSocialHub.
 */
namespace UserInterface.Assets;

public class menuSocialHub {
  public static string playerInfo_background;
  public static string playerInfo_separator;
  public static string socialHub_btn_activityJournal;
  public static string socialHub_btn_center;
  public static string socialHub_btn_champions;
  public static string socialHub_btn_gacha;
  /// <summary>
  /// socialHub_btn_mission_off and _on, like socialHub_frame_buff_off and _on further down, are
  /// paired fields with no switching logic in this class.
  /// </summary>
  public static string socialHub_btn_mission_off;
  public static string socialHub_btn_mission_on;
  public static string socialHub_btn_multi;
  public static string socialHub_btn_shop;
  public static string socialHub_btn_solo;
  public static string socialHub_frame_buff_off;
  public static string socialHub_frame_buff_on;
  public static string socialHub_frame_chat;
  public static string socialHub_frame_goto_center;
  public static string socialHub_frame_hall;
  public static string socialHub_frame_missions;
  public static string socialHub_frame_missions_02;
  public static string socialHub_frame_offers;
  /// <summary>
  /// The two offer fields below end in intermediatePack01 and starterPack01; they are separate from
  /// socialHub_frame_offers.
  /// </summary>
  public static string socialHub_frame_offers_intermediatePack01;
  public static string socialHub_frame_offers_starterPack01;
  public static string socialHub_frame_promo;
  public static string socialHub_frame_socialBar;
  public static string socialHub_frame_soloPvp;
  public static string socialHub_frame_text;
  public static string socialHub_frame_title_promo;
  public static string socialHub_icon_activityJournal;
  public static string socialHub_icon_chat;
  public static string socialHub_icon_chat_02;
  public static string socialHub_icon_friends;
  public static string socialHub_icon_guild;
  public static string socialHub_icon_mailbox;
  /// <summary>
  /// The npc_ icons (friends, gacha, multiplayer, ranking, solo) sit beside similar non-npc icons
  /// such as socialHub_icon_friends and socialHub_icon_ranking, which are different fields.
  /// </summary>
  public static string socialHub_icon_npc_friends;
  public static string socialHub_icon_npc_gacha;
  public static string socialHub_icon_npc_multiplayer;
  public static string socialHub_icon_npc_ranking;
  public static string socialHub_icon_npc_solo;
  public static string socialHub_icon_ranking;
}
