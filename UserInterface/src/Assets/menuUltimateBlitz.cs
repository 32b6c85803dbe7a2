/*
 * A single static string field, frame_timer, which is null until assigned.
 */
namespace UserInterface.Assets;

public class menuUltimateBlitz {
  public static string frame_timer;
}
