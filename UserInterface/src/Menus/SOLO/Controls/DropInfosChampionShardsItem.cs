/*
 * A drop-info tile for a champion's shards. It shows a name label or the icon only, and its
 * portrait is set through PortraitAsset. A tap on the portrait opens the shard info alert.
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
public partial class DropInfosChampionShardsItem : Flash.Sprite
{
#region Variables

private Components.TextBase tf_name;
private UserInterface.Controls.ChampionPortraitItem.ChampionShardsPortraitItem mc_portrait;

#endregion

#region Properties

public UserInterface.Controls.ChampionPortraitItem.ChampionShardsPortraitItem PortraitAsset
{
    set
    {
        // Removes any earlier portrait and its glow, progress bar, background glow and level text.
        // Going from the last index down keeps each removal from shifting children not yet
        // checked.
        for (int i = mc_portrait.NumChildren - 1; i >= 0; --i)
        {
            if (mc_portrait.GetChildAt(i) is UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem ||
                mc_portrait.GetChildAt(i) == mc_portrait.mc_glow ||
                mc_portrait.GetChildAt(i) == mc_portrait.mc_progressBar ||
                mc_portrait.GetChildAt(i) == mc_portrait.mc_backgroundGlow ||
                mc_portrait.GetChildAt(i) == mc_portrait.tf_level)
                mc_portrait.RemoveChildAt(i);
        }

        var asset = value;
        asset.mc_overlay.Visible = false;
        asset.mc_highestPortraitOverlay.Visible = false;
        asset.X = EvoChampionAssetShards.Width / 2;
        // The portrait is centred on EvoChampionAssetShards, raised 15 units and scaled to 0.95.
        asset.Y = EvoChampionAssetShards.Height / 2 - 15;
        asset.Scale = new Engine.Vector3(0.95f);
        mc_portrait.AddChild(asset);
    }
}

#endregion

#region Constructors

public DropInfosChampionShardsItem(Npgl_Model.ChampionVO vo, bool showIconOnly = false)
{
    InitSymbols();

    mc_portrait.TouchEnd += TouchEndHandler;

    #region TextField
    // Icon-only tiles drop the name panel. Otherwise the upper-cased name is given twice, with a
    // style tag string after each.
    if (showIconOnly)
        base.RemoveChild(CommonModuleAssetShards.mc_panel);
    else
    {
        string championName = vo.ChampionName;
        championName = championName.ToUpper();
        tf_name.Texts = new[] { championName, "ORANGE_RND", championName, "BLUE_RND" };
        tf_name.Refresh();
    }
    #endregion
}
#endregion

#region Methods

private void TouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
{
    try
    {
        // Any error while showing the alert is logged.
        new Components.AlertPopUp(MyParent).ShowInfo(Mission_Model.Resource.ResourceType.CHAMPION, "SHARD");
    }
    catch(Exception e)
    {
        Ixtarex.Log.Error(e.Message, exception: e);
    }

}

#endregion
}
}
