/*
 * A drop-info tile for a gear piece; its icon is set through AssetGearIcon into the holder.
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
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Controls
{
[FastAccess]
public partial class DropInfosGearItem : Flash.Sprite
{
#region Variables

private Flash.Sprite mc_gearIconHolder;
private BitmapBase mc_gearIcon;
private Flash.Sprite mc_gearBg;

#endregion

#region Properties

/// <summary>
/// The height of the item's slot: its background's.
/// </summary>
private float AssetHeight
{
    get { return mc_gearBg.Height; }
}

public BitmapBase AssetGearIcon
{
    set
    {
        var asset = value;
        float width = 160;
        float miniWidth = 100;
        // The icon is forced to 100 by 100 and centred in a 160-wide slot, so X = 30; a 140-high
        // background gives Y = 20.
        asset.X = (width - miniWidth) / 2f;
        asset.Y = (AssetHeight - miniWidth) / 2f;
        asset.Width = miniWidth;
        asset.Height = miniWidth;

        mc_gearIconHolder.AddChild(asset);
    }
}

#endregion

#region Constructors

public DropInfosGearItem()
{
    InitSymbols();
}
#endregion
}
}
