/*
 * A drop-info tile for shards of an unknown champion. It is a star component, focused from the
 * start, that opens the champion info alert for the unknown entry when tapped.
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
using Components = UserInterface.Components;

namespace UserInterface.Menus.SOLO.Controls
{
using Components;
[FastAccess]
public partial class DropInfosUnknownChampionShardsItem : Flash.Sprite
{
#region Variables

private UserInterface.Controls.StarComponent.CenteredStarComponent mc_starComponent;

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

public DropInfosUnknownChampionShardsItem(string args)
{
    InitSymbols();

    mc_starComponent.TouchEnd += TouchEndHandler;
    mc_starComponent.IsFocused = true;
}
#endregion

#region Methods

private void TouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
{
    try
    {
        // Any error while showing the alert is logged.
        new Components.AlertPopUp(MyParent).ShowInfo(Mission_Model.Resource.ResourceType.CHAMPION, "UNKNOWN");
    }
    catch(Exception e)
    {
        Ixtarex.Log.Error(e.Message, exception: e);
    }

}

#endregion
}
}
