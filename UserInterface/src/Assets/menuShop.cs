/*
 * Thirteen static string fields prefixed shop_, all null until assigned and shared through
 * menuShop.
 */
namespace UserInterface.Assets;

public class menuShop {
  public static string shop_blackMarket_bg;
  public static string shop_bundle_itemFrame;
  public static string shop_bundle_separator;
  public static string shop_bundle_separator_02;
  public static string shop_frame_01;
  public static string shop_frame_02;
  public static string shop_item_glow;
  public static string shop_promo_banner;
  public static string shop_promo_frame;
  public static string shop_promo_glow;
  /// <summary>
  /// shop_promo_textStriked is used as written, next to the other promo fields.
  /// </summary>
  public static string shop_promo_textStriked;
  public static string shop_refill_bg;
  public static string shop_refill_separator;
}
