/*
 * Holds eleven public static string fields with inbox_ names and no initializers, so each one
 * stays null until assigned; inbox_frame01 to inbox_frame04 and the three sideFrame forms are
 * independent slots.
 */
namespace UserInterface.Assets;

public class menuInbox {
  public static string inbox_frame01;
  public static string inbox_frame02;
  public static string inbox_frame03;
  public static string inbox_frame04;
  public static string inbox_icon_energy;
  public static string inbox_icon_ixtarex;
  public static string inbox_icon_shop;
  public static string inbox_messageBg;
  public static string inbox_sideFrame;
  public static string inbox_sideFrame_selected;
  public static string inbox_sideFrame_selected02;
}
