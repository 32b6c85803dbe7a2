namespace UserInterface.Bridges.Mission.VO
{
  /// <summary>
  /// Bindable state of an adventure map, named by its key.
  /// </summary>
  public class AdventureMapVO : VariableObject
  {
    public string KeyName { get; set; }
  }
}
