/*
 * Eight static string fields prefixed outfit_, all null until assigned; outfit_slot_empty and
 * outfit_slot_full are two independent slots.
 */
namespace UserInterface.Assets;

public class menuOutfits {
  public static string outfit_collectionBook_gradientFrame;
  public static string outfit_collectionBook_separator;
  public static string outfit_collectionBook_titleFrame;
  public static string outfit_frame_infos;
  public static string outfit_frame_infos_separator;
  public static string outfit_frame_stats;
  public static string outfit_slot_empty;
  public static string outfit_slot_full;
}
