/*
 * A drop-info tile for a currency. It holds the currency id and lays an icon over its background.
 * When tapped, it opens an info alert in the menu that holds it. The constructor throws when the
 * drop-info currency bridge doesn't exist.
 */
using MissionModel = UserInterface.Bridges.Mission.VO;
using Npgl_Model = UserInterface.Bridges.PlayerProfile.VO;

using Ixtarex.Aspects;
using Engine = Ixtarex.Engine;
using Engine_Math = Ixtarex.Engine.Math;
using Components = UserInterface.Components;
using Engine_UI = Ixtarex.Engine.UI;

using Collections = System.Collections.Generic;
using Diag = System.Diagnostics;
using Linq = System.Linq;
using System;
using Flash = Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using static Game.GameManager;
using ResourceType = Game.Currency.Type;

namespace UserInterface.Menus.SOLO.Controls
{
using Components;
[FastAccess]
public partial class DropInfoCurrencyItem : Flash.Sprite
{
#region Properties

private ImageLoaderBase AssetIcon
{
    set
    {
        var asset = value;
        float width = 160;
        float miniWidth = 100;
        // The icon is treated as 100 wide in a 160 slot, so X = (160 - 100) / 2 = 30; a 140-high
        // background gives Y = 20.
        asset.X = (width - miniWidth) / 2f;
        asset.Y = (AssetHeight - miniWidth) / 2f;
        // Added at the background's child count, so it sits on top of the background's other
        // children.
        mc_background.AddChildAt(asset, mc_background.NumChildren);

    }
}

/// <summary>
/// The height of the item's slot: its background's.
/// </summary>
private float AssetHeight
{
    get { return mc_background.Height; }
}

/// <summary>
/// The menu this item is shown in: the nearest menu up its parents (null off a menu).
/// </summary>
private Engine_UI.Controls.Menu MyParent
{
    get { return Engine_UI.Controls.Menu.Holding(this); }
}

#endregion

#region Variables

public string CurrencyId;
public Game.RewardType RewardType;
private Flash.Sprite mc_background;

#endregion

#region Constructors

public DropInfoCurrencyItem(string currencyId)
{
    InitSymbols();

    TouchEnd += TouchEndHandler;

    CurrencyId = currencyId;

    if (!GetDropInfoCurrencyBridgeById.Exists)
        throw new Exception("GetDropInfoCurrencyBridgeById doesn't exist");
}

#endregion

#region Methods

private void TouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
{
    try
    {
        ResourceType resourceType = GameplayManager.GetResourceType(CurrencyId);
        // Only a soft currency opens the info alert; any other type does nothing. A failure to
        // resolve the type or to show the alert is logged, not thrown.
        switch (resourceType)
        {
            case ResourceType.Soft:
                new Components.AlertPopUp(MyParent).ShowInfo(MissionModel.Resource.ResourceType.CURRENCY_SOFT, CurrencyId);
                break;
        }
    }
    catch(Exception e)
    {
        Ixtarex.Log.Error(e.Message, exception: e);
    }

}

#endregion
}
}
