namespace UserInterface.Bridges.Mission.StoryTips
{
  /// <summary>
  /// A story tip that introduces a character by its name.
  /// </summary>
  public class CharacterIntroTipVO : VariableObject
  {
    private string _name;

    public string Name
    {
      get => this._name;
      set => this.Set<string>(nameof (Name), this._name = value);
    }
  }
}
