namespace UserInterface.Bridges.Lore
{
  /// <summary>
  /// Bridge to the game's loading hints (LoadingHintData); the loading screen and its debug menu
  /// page through them.
  /// </summary>
  public class LoadingHintsBridge : Bridge
  {
  }
}
