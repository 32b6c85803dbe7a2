namespace UserInterface.Bridges.Mission.VO
{
  /// <summary>
  /// Bindable state of one node of an adventure map.
  /// </summary>
  public class AdventureMapNodeVO : VariableObject
  {
    private string _assetPath;

    /// <summary>
    /// The path of the node's animated asset; the node compares it to pick its chest clips.
    /// </summary>
    public string AssetPath
    {
      get => this._assetPath;
      set => this.Set<string>(nameof (AssetPath), this._assetPath = value);
    }
  }
}
