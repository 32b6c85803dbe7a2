using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Utilities.Asset;
using Ixtarex.Aspects;
using UserInterface.Common;

namespace UserInterface.Menus.ActivityJournal.Controls
{
  /// <summary>
  /// One item inside a shop bundle, built from a ShopBundleItemVO. It shows an icon and an amount,
  /// and it reacts to touch-hold on mc_hitzone.
  /// </summary>
  public class ShopPromoItem : Sprite, IFastAccess
  {
    private ShopBundleItemVO _itemVO;
    /// <summary>
    /// The amount shown in tf_amount. ItemAmount sets it independently of the bundle VO.
    /// </summary>
    private int _itemAmount;

    private Sprite mc_iconHolder;
    private TextBase tf_amount;
    private Sprite mc_hitzone;

    public ShopBundleItemVO BundleVO
    {
      set
      {
      }
    }

    /// <summary>
    /// Only this class sets these bounds. Read them after the item has been laid out.
    /// </summary>
    public Rectangle BoundsRect { get; private set; }

    public string ItemIcon
    {
      set
      {
      }
    }

    public int ItemAmount
    {
      set
      {
      }
    }

    /// <summary>
    /// The icon holder and amount text are exposed read-only so owners can position or style them
    /// without replacing them.
    /// </summary>
    public Sprite IconHolder
    {
      get { return mc_iconHolder; }
    }

    public TextBase TextAmount
    {
      get { return tf_amount; }
    }

    /// <summary>
    /// The bundle VO is required at construction, so the item has data before its first display.
    /// </summary>
    public ShopPromoItem(ShopBundleItemVO vo)
    {
    }

    /// <summary>
    /// Dispose is overridden so the item can release what it set up before the base disposal runs.
    /// </summary>
    public override void Dispose()
    {
    }

    /// <summary>
    /// Updates the display according to the ShopItemVO or ShopBundleItemVO.
    /// </summary>
    protected void RefreshDisplay()
    {
    }

    /// <summary>
    /// A touch-hold, not a tap, triggers this handler.
    /// </summary>
    private void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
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
