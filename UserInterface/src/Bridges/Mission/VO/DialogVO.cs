using Game;
using static Game.DialogComponent;

namespace UserInterface.Bridges.Mission.VO
{
  /// <summary>
  /// Copies one dialog record into bindable values. Each setter stores the value in its field and
  /// then pushes it to views under the property name.
  /// </summary>
  public class DialogVO : VariableObject
  {
    private string _id;
    private DialogAlign _align;
    private string _assetPath;
    private string _titleLocId;
    private string _assetType;
    private string _contentLocId;
    private float _positionX;
    private float _positionY;
    private float _rotationY;
    private float _scale;
    private bool _isBoss;

    public DialogVO(
      Game.DialogComponent.Dialog dialog,
      bool isChina)
    {
      this.ID = dialog.Id;
      this.Align = dialog.PortraitAlign;
      this.AssetPath = dialog.CharacterObj.ImagePath;
      this.TitleLocId = dialog.CharacterObj.NameStringID;
      this.AssetType = dialog.CharacterObj.AssetType;
      this.ContentLocId = dialog.DescStringID;
      this.PositionX = dialog.CharacterObj.PositionX;
      this.PositionY = dialog.CharacterObj.PositionY;
      this.RotationY = dialog.CharacterObj.RotationY;
      // Scale is the only field with a regional variant: isChina picks ScaleChina, and every other
      // field is copied as is.
      this.Scale = isChina ? dialog.CharacterObj.ScaleChina : dialog.CharacterObj.Scale;
      this.IsBoss = dialog.IsBoss;
    }

    public string ID
    {
      set => this.Set<string>(nameof (ID), this._id = value);
    }

    public DialogAlign Align
    {
      // Views receive the enum as its int value, so renumbering DialogAlign changes what bound
      // views get.
      set => this.Set<int>(nameof (Align), (int) (this._align = value));
    }

    public string AssetPath
    {
      set => this.Set<string>(nameof (AssetPath), this._assetPath = value);
    }

    public string TitleLocId
    {
      set => this.Set<string>(nameof (TitleLocId), this._titleLocId = value);
    }

    public string AssetType
    {
      set => this.Set<string>(nameof (AssetType), this._assetType = value);
    }

    public string ContentLocId
    {
      set => this.Set<string>(nameof (ContentLocId), this._contentLocId = value);
    }

    public float PositionX
    {
      set => this.Set<float>(nameof (PositionX), this._positionX = value);
    }

    public float PositionY
    {
      set => this.Set<float>(nameof (PositionY), this._positionY = value);
    }

    public float RotationY
    {
      set => this.Set<float>(nameof (RotationY), this._rotationY = value);
    }

    public float Scale
    {
      set => this.Set<float>(nameof (Scale), this._scale = value);
    }

    public bool IsBoss
    {
      set => this.Set<bool>(nameof (IsBoss), this._isBoss = value);
    }

    /// <summary>
    /// The side the line's bubble stands on: its portrait's.
    /// </summary>
    public Dialog_MessageStyle MessageStyle
    {
      get { return _align == DialogAlign.Left ? Dialog_MessageStyle.DMS_LEFT : _align == DialogAlign.Right ? Dialog_MessageStyle.DMS_RIGHT : Dialog_MessageStyle.DMS_NONE; }
    }

    /// <summary>
    /// The speaker's name (null for a line without a title) and the line, in the player's language.
    /// </summary>
    public string Title
    {
      get { return _titleLocId == null ? null : UserInterface.Managers.LocalizationManager.GetString(_titleLocId); }
    }

    public string Content
    {
      get { return UserInterface.Managers.LocalizationManager.GetString(_contentLocId); }
    }

    /// <summary>
    /// The speaker shown beside the line: the line's own portrait, none without its asset.
    /// </summary>
    public DialogVO Character
    {
      get { return _assetPath == null ? null : this; }
    }

    /// <summary>
    /// The view the line's texture is rendered in, while it shows (null: none).
    /// </summary>
    public object DialogTextureView { get; set; }

    /// <summary>
    /// Drops the portrait's asset: views hear an empty asset path.
    /// </summary>
    public void Unload()
    {
      this.AssetPath = null;
    }
  }
}
