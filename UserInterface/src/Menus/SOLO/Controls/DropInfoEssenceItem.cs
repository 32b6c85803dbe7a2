/*
 * A drop-info tile for an essence. The constructor fetches the essence's bridge by its currency id
 * and loads its small icon, and a tap on the content opens an info alert.
 */
using Npgl_Model = UserInterface.Bridges.PlayerProfile.VO;
using Mission_Model = UserInterface.Bridges.Mission.VO;

using Ixtarex.Aspects;
using Engine = Ixtarex.Engine;
using Engine_Math = Ixtarex.Engine.Math;
using Engine_UI = Ixtarex.Engine.UI;

using Collections = System.Collections.Generic;
using Diag = System.Diagnostics;
using Linq = System.Linq;
using System;
using Flash = Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls;
using UserInterface.Controls.CommonMisc;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Controls
{
[FastAccess]
public partial class DropInfoEssenceItem : Flash.Sprite
{
#region Variables

private CurrencyIcon mc_icon;
private Flash.Sprite mc_content;

#endregion

#region Properties

/// <summary>
/// The menu this item is shown in: the nearest menu up its parents (null off a menu).
/// </summary>
private Engine_UI.Controls.Menu MyParent
{
    get { return Engine_UI.Controls.Menu.Holding(this); }
}

#endregion

#region Constructors

public DropInfoEssenceItem(string currencyId)
{
    InitSymbols();

    mc_content.TouchEnd += TouchEndHandler;

    var bridge = DropInfoEssenceItemBridgeById.Call(currencyId);
    mc_icon.LoadIcon(IconManager.GetIconResourceName(bridge.CurrencySmallIcon));
}
#endregion

#region Methods

private void TouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
{
    try
    {
        // The id passed to the alert is the icon's Tag cast to string, shown as a soft currency;
        // any error is logged.
        new Components.AlertPopUp(MyParent).ShowInfo(Mission_Model.Resource.ResourceType.CURRENCY_SOFT, (string)mc_icon.Tag);
    }
    catch(Exception e)
    {
        Ixtarex.Log.Error(e.Message, exception: e);
    }

}

#endregion
}
}
