/*
 * Holds sixteen static string fields, all null until assigned, grouped by the multi_ and solo_
 * prefixes apart from four general fields at the top. menuWorldMap also has a field named
 * frame_rewards, and since both classes share the same namespace, each must be named through its
 * class.
 */
namespace UserInterface.Assets;

public class menuSlabs {
  public static string Background_RewardGW;
  public static string frame_rewards;
  public static string frame_rewards_separator;
  public static string icon_locked;
  public static string multi_arena;
  public static string multi_guildwars;
  /// <summary>
  /// The _chinese fields are separate from their base fields, such as multi_guildwars_chinese next
  /// to multi_guildwars, so each needs its own assignment.
  /// </summary>
  public static string multi_guildwars_chinese;
  public static string multi_moba;
  public static string solo_adventure;
  public static string solo_blitz;
  public static string solo_bossRaids;
  public static string solo_cooperation;
  public static string solo_event_snk;
  public static string solo_event_snk_chinese;
  public static string solo_event_vampire;
  public static string solo_specialEvent;
}
