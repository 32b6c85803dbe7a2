/*
 * A pop-up listing what a mission's drop table can give: lists of champions, gear sets, critters
 * and essences, plus counts of gems, energy and stone. The constructor fills it once from the drop
 * table. Scrolling the champion and gear-set lists shows or hides their shadows and the gear
 * arrows. The close button plays the menu's out animation before popping it.
 */
using MissionModel = UserInterface.Bridges.Mission.VO;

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
using UserInterface.Controls;

namespace UserInterface.Menus.SOLO.Controls
{
[FastAccess]
public partial class DropInfosPopUp : PopUp
{
#region Variables

private TextBase tf_title;
private TextBase tf_gearLabel;
private TextBase tf_championLabel;
private TextBase tf_critterLabel;
private TextBase tf_essence;
public TextBase AssetGemsTF;
private TextBase tf_stone;
private TextBase tf_energy;
private ScrollPane list_gearSets;
private ScrollPane list_champions;
private ScrollPane list_critters;
private ScrollPane list_essences;
private ScrollPane list_gem;
private ScrollPane list_energy;
private ScrollPane list_stone;
private BitmapBase mc_arrowTop;
private BitmapBase mc_arrowBottom;

#endregion

#region Constructors

public DropInfosPopUp(MissionModel.DropTableVO dropTableVo)
{
    InitSymbols();
    // The gems' text, as the timeline holds it under that name.
    AssetGemsTF = AssetGemsTF ?? GetAS3Member<TextBase>("AssetGemsTF");

    #region Title

    tf_title.Text = UserInterface.Managers.LocalizationManager.GetString("UI_TITLE_DEFAULT_DROP");

    #endregion

    // The lists are emptied before filling, so only this table's items show.
    list_champions.Clear();
    list_gearSets.Clear();
    list_critters.Clear();
    list_essences.Clear();

    //Gems
    list_gem.GotoAndStop(2);

    // The resource rows start on frame 2 and move to frame 1 below only when the table carries
    // that resource.
    list_energy.GotoAndStop(2);

    list_stone.GotoAndStop(2);

    // load drop table percentage
    if (dropTableVo != null)
    {
        if (dropTableVo.Champions != null)
        {
            foreach (var nextEntry in dropTableVo.Champions)
            {
                // Each list is refreshed once, after all of its items are added.
                list_champions.AddItemWithFixedSize(new DropInfosChampionItem(nextEntry.ChampionVo), false);
            }

            list_champions.RefreshPane();
        }

        if (dropTableVo.GearSets != null)
        {
            foreach (var gs in dropTableVo.GearSets)
            {
                var gearSetVo = gs.Key;
                list_gearSets.AddItemWithFixedSize(new DropInfosGearSetItem(gearSetVo, false, gs.Value.StatVO), false);
            }

            list_gearSets.RefreshPane();

            // With exactly one gear set, both arrows are shown; the scroll handler sets them again
            // on every scroll.
            if (dropTableVo.GearSets.Count == 1)
                mc_arrowTop.Visible = mc_arrowBottom.Visible = true;
        }

        if (dropTableVo.Critters != null)
        {
            foreach (var dropCritterVo in dropTableVo.Critters)
            {
                list_critters.AddItemWithFixedSize(new DropInfosCritterItem(dropCritterVo.Critter) { PercentDrop = dropCritterVo.PercentDrop }, false);
            }
            list_critters.RefreshPane();
        }

        if (dropTableVo.Essences != null)
        {
            foreach (var dropEssenceVo in dropTableVo.Essences)
            {
                list_essences.AddItemWithFixedSize(new DropInfoEssenceItem(dropEssenceVo.EssenceVo), false);
            }
            list_essences.RefreshPane();
        }

        if (dropTableVo.Resources != null)
        {
            foreach (var res in dropTableVo.Resources)
            {
                // Resources are matched on their type string; gems, energy and stone fill their
                // count and switch their row to frame 1.
                if (res.type == "currency_hard_free")
                {
                    AssetGemsTF.Text = Game.Utility.NumberFormatUSA(res.amount);
                    list_gem.GotoAndStop(1);
                }
                else if (res.type == "currency_soft_energy")
                {
                    tf_energy.Text = Game.Utility.NumberFormatUSA(res.amount);
                    list_energy.GotoAndStop(1);
                }
                else if (res.type == "stoneColdStatus")
                {
                    tf_stone.Text = Game.Utility.NumberFormatUSA(res.amount);
                    list_stone.GotoAndStop(1);
                }
                else
                {
                    // Any other type is added as an essence once for each entry in the essence
                    // drop lists whose essence equals it, so it can appear several times or not at
                    // all. The essence list is refreshed after each such resource.
                    foreach (var nextEntry in dropTableVo.EssenceDropsDict)
                    {
                        foreach (var nextItem in nextEntry.Value)
                        {
                            if (nextItem.Essence.Equals(res.type))
                            {
                                list_essences.AddItemWithFixedSize(new DropInfoEssenceItem(res.type), false);
                            }
                        }
                    }

                    list_essences.RefreshPane();
                }
            }
        }
    }
    tf_championLabel.Text = UserInterface.Managers.LocalizationManager.GetString("UI_TITLE_CHAMPION");
    tf_gearLabel.Text = UserInterface.Managers.LocalizationManager.GetString("UI_GEAR_SET");
    tf_critterLabel.Text = UserInterface.Managers.LocalizationManager.GetString("UI_TITLE_CRITTER");

    tf_essence.Text = UserInterface.Managers.LocalizationManager.GetString("UI_TITLE_ESSENCE_SHORT");

}
#endregion

#region Methods

protected override void RegisterEventListeners()
{
    base.RegisterEventListeners();

    mc_close.TouchEnd += TouchEndHandler;
    // Only the champion and gear-set lists have scroll handling.
    list_champions.AddEventListener(Rekord.NEW_SCROLL, ScrollPaneScrollHandler);

    list_gearSets.AddEventListener(Rekord.NEW_SCROLL, ScrollPaneScrollHandler);

}

protected override void UnregisterEventListeners()
{
    base.UnregisterEventListeners();

    mc_close.TouchEnd -= TouchEndHandler;
    list_champions.RemoveEventListener(Rekord.NEW_SCROLL, ScrollPaneScrollHandler);
    list_gearSets.RemoveEventListener(Rekord.NEW_SCROLL, ScrollPaneScrollHandler);
}

private void ScrollPaneScrollHandler(object sender)
{
    try
    {
        // Each shadow shows while the list is away from its end: at ratio 0 the first is hidden,
        // and at 1 the second is.
        list_champions.shadow1.Visible = list_champions.ScrollRatio() != 0;
        list_champions.shadow2.Visible = list_champions.ScrollRatio() != 1;

        list_gearSets.shadow1.Visible = list_gearSets.ScrollRatio() != 0;
        list_gearSets.shadow2.Visible = list_gearSets.ScrollRatio() != 1;

        // The arrows show only strictly between the ends: at ratio 0.5 both show, at 0 or 1 both
        // hide.
        mc_arrowTop.Visible = list_gearSets.ScrollRatio() != 0 && list_gearSets.ScrollRatio() != 1;
        mc_arrowBottom.Visible = list_gearSets.ScrollRatio() != 0 && list_gearSets.ScrollRatio() != 1;
    }
    catch(Exception e)
    {
        Ixtarex.Log.Error(e.Message, exception: e);
    }
}

private void TouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
{
    try
    {
        Pop();
    }
    catch(Exception e)
    {
        Ixtarex.Log.Error(e.Message, exception: e);
    }
}

private void Pop()
{
    if (MyMenu != null)
    {
        // Inside a menu, the out animation runs first and the parent menu pops when it ends;
        // outside one, the pop-up just removes itself from its parent.
        new SuperAnimator(MyMenu).Execute(true, () =>
        {
            MyParent.Pop();
        });
    }
    else
    {
        this.Parent.RemoveChild(this);
    }
}
#endregion
}
}
