namespace UserInterface.Menus.HUD.Controls
{
  /// <summary>
  /// How a health bar shows the health just lost (Config.ChippedDisplayMode): as a strip beside the
  /// health that withers, with the endured damage and the shield over it, or as a white flash.
  /// </summary>
  public enum ChippedDisplayMode
  {
    Withered,
    Flash
  }
}
