/*
 * Holds 27 static string fields, all null at start, whose names mix the fx_, icon_, main_ and
 * singlePlayer_ prefixes instead of sharing one. Any code can reassign them, and every reader then
 * sees the new value.
 */
namespace UserInterface.Assets;

public class menuMain {
  public static string fx_circle_falloff;
  public static string fx_menu_new_item_ring;
  public static string icon_champions;
  public static string icon_chat;
  public static string icon_shop;
  public static string icon_summon;
  /// <summary>
  /// The avatarPortrait group pairs xpBar_empty with xpBar_full; these are two distinct fields, and
  /// each needs its own value.
  /// </summary>
  public static string main_avatarPortrait_frame;
  public static string main_avatarPortrait_levelFrame;
  public static string main_avatarPortrait_xpBar_empty;
  public static string main_avatarPortrait_xpBar_full;
  public static string main_frame_chat;
  public static string main_frame_mission;
  public static string main_frame_missions;
  public static string main_frame_moba;
  public static string main_frame_promo;
  /// <summary>
  /// main_frame_promo, main_frame_promo_02 and main_frame_promo_03 are three unrelated fields, so
  /// code that wants them by number has to map each number to a name itself.
  /// </summary>
  public static string main_frame_promo_02;
  public static string main_frame_promo_03;
  public static string main_frame_solo;
  public static string main_icon_background;
  public static string main_icon_friends;
  public static string main_icon_inbox;
  public static string main_icon_news;
  public static string main_icon_quests;
  public static string main_icon_rankings;
  public static string singlePlayer_frame_adventure;
  public static string singlePlayer_frame_bossRaid;
  public static string singlePlayer_frame_tower;
}
