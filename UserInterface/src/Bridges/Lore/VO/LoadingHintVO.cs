/*
 * Holds one loading hint's values for bound views: each setter keeps the value in a field and also
 * publishes it by property name through the base Set call. Read-only properties then build display
 * data from those fields by joining fixed text-key and image-folder prefixes to the stored ids. Up
 * to three numbered slots of image, subtitle and description become rows for the hint's body, and
 * their texts are looked up through the localization manager.
 */
using Game;
using UserInterface.Managers;

namespace UserInterface.Bridges.Lore.VO
{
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
    /// Prefixes joined to stored ids: the text one for the title and the slot texts, the image
    /// folder one for the icon and the slot images.
    /// </summary>
    private const string _textPrefix = "loadingHints.";
    private const string _imgPathPrefix = "loadingHints/";

    public string Id
    {
      // The assignment expression both stores the value and passes it on, so the field and the
      // published value always match; every other setter here follows the same pattern.
      set => this.Set<string>(nameof (Id), this._id = value);
    }

    public LoadingHintType Type
    {
      // The enum is published as its int, while the field keeps the typed value.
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

    private string _heroId;
    private string _name;
    private int _tier;

    /// <summary>
    /// The hint's picture, under the hints' image folder by the hint's id.
    /// </summary>
    public string IconPath => _imgPathPrefix + _id;

    /// <summary>
    /// The text key of the hint's title.
    /// </summary>
    public string HintImageTitleStrId => _textPrefix + _titleStrId;

    /// <summary>
    /// One row a numbered slot that has a subtitle: its image path, its subtitle and its text, in
    /// the current language.
    /// </summary>
    public object[] HintTextItems
    {
      get
      {
        System.Collections.Generic.List<object> rows = new System.Collections.Generic.List<object>();
        // Each inner array is one slot in the order image, subtitle, description, and the row
        // built below reads them by those indexes.
        string[][] slots = { new[] { _image1, _subTitle1, _subDesc1 }, new[] { _image2, _subTitle2, _subDesc2 }, new[] { _image3, _subTitle3, _subDesc3 } };
        foreach (string[] slot in slots)
        {
          // A slot gives a row only if its subtitle is set: with subtitles in slots 1 and 3 and an
          // empty one in slot 2, the result has two rows, for slots 1 and 3, in that order.
          if (!string.IsNullOrEmpty(slot[1]))
            rows.Add(new object[] { _imgPathPrefix + slot[0], LocalizationManager.GetString(_textPrefix + slot[1]), LocalizationManager.GetString(_textPrefix + slot[2]) });
        }
        // With no subtitle set, the result is an empty array, not null.
        return rows.ToArray();
      }
    }

    /// <summary>
    /// The hero a champion hint is about.
    /// </summary>
    public string HeroId
    {
      get => this._heroId;
      set => this.Set<string>(nameof (HeroId), this._heroId = value);
    }

    public string Name
    {
      get => this._name;
      set => this.Set<string>(nameof (Name), this._name = value);
    }

    public int Tier
    {
      get => this._tier;
      set => this.Set<int>(nameof (Tier), this._tier = value);
    }

    public LoadingHintVO(LoadingHintData data = null)
    {
    }
  }
}
