/*
 * A drop-info tile for a champion: a name label built from the champion, or the icon only, with a
 * portrait set through PortraitAsset.
 */
using Npgl_Model = UserInterface.Bridges.PlayerProfile.VO;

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
[FastAccess]
public partial class DropInfosChampionItem : Flash.Sprite
{
#region Variables

private Components.TextBase tf_name;

#endregion

#region Properties

public UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem PortraitAsset
{
    set
    {
        var asset = value;
        asset.mc_overlay.Visible = false;
        asset.mc_highestPortraitOverlay.Visible = false;
        // The portrait is centred on EvoChampionAsset and raised 10 units, with both of its
        // overlays hidden.
        asset.X = EvoChampionAsset.Width / 2;
        asset.Y = EvoChampionAsset.Height / 2 - 10;
        AddChild(asset);
    }
}

#endregion

#region Constructors

public DropInfosChampionItem(Npgl_Model.ChampionVO vo, bool showIconOnly = false)
{
    InitSymbols();

    #region TextField
    // Icon-only tiles drop the name panel. Otherwise the name is upper-cased and given twice, each
    // time followed by a style tag string.
    if (showIconOnly)
        base.RemoveChild(CommonModuleAsset.mc_panel);
    else
    {
        string championName = vo.ChampionName;
        championName = championName.ToUpper();
        tf_name.Texts = new[] { championName, "ORANGE_RND", championName, "WHITE_RND" };
        tf_name.Refresh();
    }
    #endregion
}
#endregion
}
}
