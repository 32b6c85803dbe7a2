namespace UserInterface.Bridges.Mission.VO
{
  /// <summary>
  /// Bindable state of one node of an adventure map.
  /// </summary>
  public class AdventureMapNodeVO : VariableObject
  {
  }
}
