using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Utilities.Asset;
using Ixtarex.Aspects;
using UserInterface.Common;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  /// <summary>
  /// One reward entry in a quest's reward list, built from a RewardVO. It shows an icon and an
  /// amount.
  /// </summary>
  public class QuestRewardItem : Sprite , IFastAccess
  {
    #region Properties

    /// <summary>
    /// The backing value for RewardVO. The setter fills the icon and amount fields from it.
    /// </summary>
    private RewardVO _rewardVO;

    /// <summary>
    /// Initializes the fields of the Reward List Item with values from RewardVO.
    /// </summary>
    public RewardVO RewardVO
    {
      set
      {
      }
    }

    /// <summary>
    /// Flag: use detailed champion info.
    /// </summary>
    public bool UseDetailedChampionInfo = false;

    /// <summary>
    /// The default icon holder and amount text. AmountField and AssetIcon let the owner supply its
    /// own.
    /// </summary>
    private Sprite mc_icon;
    private TextBase tf_amount;

    /// <summary>
    /// Amount field initialized by RewardVO.
    /// </summary>
    public TextBase AmountField
    {
      set 
      {
      }
    }

    public Sprite AssetIcon
    {
      set
      {
      }
    }
    #endregion Properties

    public QuestRewardItem()
    {
    }

    /// <summary>
    /// Private refresh, run from the property setters, so callers update the display by assigning
    /// properties.
    /// </summary>
    private void RefreshDisplay()
    {
    }
    #region IFastAccess Members
    /// <summary>
    /// Assigns the specified value to the specified FastAccess class member identified by the token.
    /// </summary>
    /// <remarks>
    /// This is a performance optimization that allows the value of the specified field to be changed with minimal overhead.
    /// The implementation simply uses a switch statement instead of reflection to access the field.
    /// Set operation is avoided in case the value is unchanged since there can be other attributes to handle (like data bindings)
    /// that will not update if we set the same value.
    /// </remarks>
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
    }
    #endregion
  }
}
