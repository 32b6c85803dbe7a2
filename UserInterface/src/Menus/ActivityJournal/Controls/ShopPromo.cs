using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Common;
using UserInterface.Components;
using UserInterface.Utilities.Asset;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  /// <summary>
  /// Shop promotion entry built from a ShopItemVO. It shows the item name and a promo label, and it
  /// handles purchase taps.
  /// </summary>
  public class ShopPromo : Sprite , IFastAccess
  {
    #region Properties
    /// <summary>
    /// The promotion item currently displayed. ItemVO assigns it.
    /// </summary>
    private ShopItemVO _itemVO;

    public ShopItemVO ItemVO
    {
      set
      {
      }
    }

    /// <summary>
    /// Backing flag for IsMainItem.
    /// </summary>
    private bool _isFirstItem;

    public bool IsMainItem
    {
      set
      {
      }
    }

    #endregion Properties

    private TextBase tf_name;
    private Sprite mc_promo;
    private TextBase tf_promo;

    public ShopPromo()
    {
    }

    /// <summary>
    /// Whether Init has run.
    /// </summary>
    public bool IsInit { get; private set; }

    /// <summary>
    /// Attaches the stage handlers, once.
    /// </summary>
    public void Init()
    {
      AddedToStage += AddedToStageHandler;
      RemovedFromStage += RemovedFromStageHandler;
      IsInit = true;
    }

    /// <summary>
    /// The stage handlers attach and detach the touch listeners while the entry is on stage.
    /// </summary>
    private void AddedToStageHandler(object sender, EventArgs e)
    {
    }

    private void RemovedFromStageHandler(object sender, EventArgs e)
    {
    }

    private void PurchaseTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
    }

    private void RefreshDisplay()
    {
    }
    /// <summary>
    /// Text colour is refreshed separately from RefreshDisplay.
    /// </summary>
    private void RefreshTextColor()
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
