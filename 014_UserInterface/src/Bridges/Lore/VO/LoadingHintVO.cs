using Game;

namespace UserInterface.Bridges.Lore.VO
{
  /// <summary>
  /// Bindable loading hint with up to three numbered slots of subtitle, description and image. Each
  /// slot is set and pushed separately.
  /// </summary>
  public class LoadingHintVO : VariableObject
  {
    private string _id;
    private LoadingHintType _type;
    private string _titleStrId;
    private string _subTitle1;
    private string _subTitle2;
    private string _subTitle3;
    private string _subDesc1;
    private string _subDesc2;
    private string _subDesc3;
    private string _image1;
    private string _image2;
    private string _image3;
    /// <summary>
    /// Text keys and image paths use different separators: a dot for text and a slash for images.
    /// </summary>
    private const string _textPrefix = "loadingHints.";
    private const string _imgPathPrefix = "loadingHints/";

    public string Id
    {
      set => this.Set<string>(nameof (Id), this._id = value);
    }

    public LoadingHintType Type
    {
      // Views receive the hint type as an int.
      set => this.Set<int>(nameof (Type), (int) (this._type = value));
    }

    public string TitleStrId
    {
      set => this.Set<string>(nameof (TitleStrId), this._titleStrId = value);
    }

    public string SubTitle1
    {
      set => this.Set<string>(nameof (SubTitle1), this._subTitle1 = value);
    }

    public string SubTitle2
    {
      set => this.Set<string>(nameof (SubTitle2), this._subTitle2 = value);
    }

    public string SubTitle3
    {
      set => this.Set<string>(nameof (SubTitle3), this._subTitle3 = value);
    }

    public string SubDesc1
    {
      set => this.Set<string>(nameof (SubDesc1), this._subDesc1 = value);
    }

    public string SubDesc2
    {
      set => this.Set<string>(nameof (SubDesc2), this._subDesc2 = value);
    }

    public string SubDesc3
    {
      set => this.Set<string>(nameof (SubDesc3), this._subDesc3 = value);
    }

    public string Image1
    {
      set => this.Set<string>(nameof (Image1), this._image1 = value);
    }

    public string Image2
    {
      set => this.Set<string>(nameof (Image2), this._image2 = value);
    }

    public string Image3
    {
      set => this.Set<string>(nameof (Image3), this._image3 = value);
    }

    /// <summary>
    /// data is optional, so a hint can be built with no data.
    /// </summary>
    public LoadingHintVO(LoadingHintData data = null)
    {
    }
  }
}
