namespace UserInterface.Bridges.Mission.VO
{
  /// <summary>
  /// The side a dialog line's bubble stands on.
  /// </summary>
  public enum Dialog_MessageStyle
  {
    DMS_NONE,
    DMS_LEFT,
    DMS_RIGHT
  }
}
