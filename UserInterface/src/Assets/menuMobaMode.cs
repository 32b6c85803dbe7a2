/*
 * Six static string fields, each named bangbang plus a suffix ending in New, all null until
 * assigned.
 */
namespace UserInterface.Assets;

public class menuMobaMode {
  public static string bangbangCharacterSelectedNew;
  public static string bangbangMatchFoundNew;
  public static string bangbangQueueNew;
  public static string bangbangSelectCharacterNew;
  public static string bangbangTeamNew;
  public static string bangbangVSNew;
}
