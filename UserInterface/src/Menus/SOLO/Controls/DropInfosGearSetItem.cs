/*
 * A drop-info tile for a gear set, shown in one of three ways chosen by the constructor. Tapping
 * its icon holder opens the gear info alert for the set's id.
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
using UserInterface.Bridges.Mission.VO;
using UserInterface.Managers;
using static Game.GameManager;

namespace UserInterface.Menus.SOLO.Controls
{
[FastAccess]
public partial class DropInfosGearSetItem : Flash.Sprite
{
#region Variables

/// <summary>
/// Kept for the tap handler, which needs the set's id.
/// </summary>
private Npgl_Model.GearSetVO gearSetVO;
private Flash.Sprite mc_gearSetIconHolder;
private Components.TextBase tf_gearSetLabel;
private Components.TextBase tf_gearSetValue;
private Components.BitmapBase mc_gearSetIcon;
private Flash.Sprite mc_gearSetBg;

/// <summary>
/// The menu this item is shown in: the nearest menu up its parents (null off a menu).
/// </summary>
private Engine_UI.Controls.Menu MyParent
{
    get { return Engine_UI.Controls.Menu.Holding(this); }
}

#endregion
#region Constructors

public DropInfosGearSetItem(Npgl_Model.GearSetVO gearSetVO, bool showIconOnly = false, Npgl_Model.GearVO gearVO = null)
{
    InitSymbols();

    this.gearSetVO = gearSetVO;

    mc_gearSetIconHolder.TouchEnd += TouchEndHandler;

    Components.TextBase.TextBaseMetadata metaData;

    #region TextField
    // Icon only removes both texts. With no gear, the label shows the set's name and the value
    // text is hidden. With a gear, the label shows the set's bonus for that gear's stat and the
    // value text names the stat.
    if (showIconOnly)
    {
        base.RemoveChild(tf_gearSetLabel);
        base.RemoveChild(tf_gearSetValue);
    }
    else if (gearVO == null)
    {
        metaData = new Components.TextBase.TextBaseMetadata();
        metaData.text = gearSetVO.Name;
        metaData.delimitorPattern = Components.TextBase.METADATA_DELIMITOR_PATTERN;
        metaData.color = 0;
        metaData.AddTag("whitebold");
        // The set's quality indexes the rarity list for a second tag, so a quality outside the
        // list throws here.
        metaData.AddTag(CampaignGearVO.GEAR_QUALITYRARITY_LIST[gearSetVO.Quality]);
        tf_gearSetLabel.Metadata = metaData;
        tf_gearSetLabel.Refresh();

        tf_gearSetValue.Visible = false;
    }
    else
    {
        metaData = new Components.TextBase.TextBaseMetadata();
        // The bonus is cut to an int before formatting, and completion stats get a localized "%":
        // a bonus of 12.7 on such a stat shows as 12%.
        metaData.text = Game.Utility.NumberFormatUSA((int)(gearSetVO.GetSetBonusForStat(gearVO))) +
            (GameplayManager.IsCompletionStatsType(gearVO.Stat) ? LocalizationManager.GetString("%") : string.Empty);
        metaData.delimitorPattern = Components.TextBase.METADATA_DELIMITOR_PATTERN;
        metaData.color = 0;
        metaData.AddTag("whitebold");
        // Label and value share the same tags, so both take the set's rarity style.
        metaData.AddTag(CampaignGearVO.GEAR_QUALITYRARITY_LIST[gearSetVO.Quality]);
        tf_gearSetLabel.Metadata = metaData;
        tf_gearSetLabel.Refresh();

        metaData = new Components.TextBase.TextBaseMetadata();
        metaData.text = LocalizationManager.GetString(Mission_Model.GearStat.GetDisplayStat(gearVO.Stat));
        metaData.delimitorPattern = Components.TextBase.METADATA_DELIMITOR_PATTERN;
        metaData.color = 0;
        metaData.AddTag("whitebold");
        metaData.AddTag(CampaignGearVO.GEAR_QUALITYRARITY_LIST[gearSetVO.Quality]);
        tf_gearSetValue.Metadata = metaData;
        tf_gearSetValue.Refresh();

        tf_gearSetValue.Visible = true;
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
        new Components.AlertPopUp(MyParent).ShowInfo(Mission_Model.Resource.ResourceType.GEAR, gearSetVO.Id);
    }
    catch(Exception e)
    {
        Ixtarex.Log.Error(e.Message, exception: e);
    }

}

public override void Dispose()
{
    base.Dispose();
}
#endregion
}
}
