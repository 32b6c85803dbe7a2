/*
 * A speech bubble that shows one dialog line: an optional title and a text typed out by an
 * animation. Setting VO lays the line out. AnimIn flips the bubble to its side, fades it in and
 * starts typing; IsCompleted is set when the text is done. EndAnim fades the bubble out, raises
 * Complete and removes it from its parent through Kill.
 */
using MissionVO = UserInterface.Bridges.Mission.VO;

using Ixtarex.Aspects;
using Engine = Ixtarex.Engine;
using Engine_Math = Ixtarex.Engine.Math;
using Engine_UI = Ixtarex.Engine.UI;

using Collections = System.Collections.Generic;
using Diag = System.Diagnostics;
using Linq = System.Linq;
using System;
using Flash = Ixtarex.Engine.UI.Flash.Display;
using Animation = Ixtarex.Engine.UI.Animation;
using Components = UserInterface.Components;

namespace UserInterface.Menus.SOLO.Controls
{
[FastAccess]
public partial class DialogMessage : Flash.Sprite
{
#region Events

/// <summary>
/// Raised by CompleteMe at the end of EndAnim's fade-out, just before the bubble leaves its parent.
/// </summary>
public event EventHandler Complete;

#endregion

#region Variables

/// <summary>
/// Set when the text's own Complete fires after typing; Dialog reads it to decide what a tap does.
/// </summary>
public bool IsCompleted;
private Animation.TweenCancellationToken tweenCancelationToken;
private MissionVO.DialogVO vo;
private Flash.Sprite mc_content;
private Components.BitmapBase mc_glow;
private Engine_UI.Controls.TextAnimated tf_content;
private Flash.Sprite mc_title;
private Components.BitmapBase mc_titleBackground;
private Components.TextBase tf_title;

#endregion

#region Properties

public MissionVO.DialogVO VO
{
    set
    {
        // A null line throws here rather than later in RefreshDisplay.
        if (value == null)
            throw new NullReferenceException("DialogVO is null!");

        vo = value;

        RefreshDisplay();
    }
}

public Flash.Sprite Content
{
    set
    {
        if (value == null)
            throw new NullReferenceException("DialogContent is null!");

        mc_content = value;
        mc_content.BlendMode = Flash.BlendMode.Layer;
        AddChild(mc_content);
    }
}

#endregion

#region Constructors

public DialogMessage()
{
    InitSymbols();

    IsCompleted = false;

    tweenCancelationToken = new Animation.TweenCancellationToken();
}

#endregion

#region Methods

public override void Dispose()
{
    RemoveAllChildren();

    if (mc_content != null)
    {
        mc_content.Dispose();
        mc_content = null;
    }
}

public void AnimIn()
{
    Animation.Tween t;

    switch (vo.MessageStyle)
    {
    case MissionVO.Dialog_MessageStyle.DMS_LEFT:
        // Left bubbles are mirrored with scaleX -1 and right ones set to 1. The fade-in and the
        // typing start only after this 0.3 s flip.
        t = Animation.Tween.To(this, 0.3f, new { scaleX = -1 }, new Action(() =>
        {
            EnterFrameHandler(this, null);
            t = Animation.Tween.To(this, 0.3f, new { alpha = 1 }, new Action(() =>
            {
                // Removing before adding keeps a bubble that is played in again from holding the
                // handler twice.
                tf_content.Complete -= Tf_content_Complete;
                tf_content.Complete += Tf_content_Complete;
                tf_content.StartAnimating();
            }));
            t.CanNotBeReused();
            t.CancelOnDeath = tweenCancelationToken;
        }));
        t.CanNotBeReused();
        // Both chained tweens stop when the token is invoked.
        t.CancelOnDeath = tweenCancelationToken;
        break;

    case MissionVO.Dialog_MessageStyle.DMS_RIGHT:
        t = Animation.Tween.To(this, 0.3f, new { scaleX = 1 }, new Action(() =>
        {
            EnterFrameHandler(this, null);
            t = Animation.Tween.To(this, 0.3f, new { alpha = 1 }, new Action(() =>
            {
                tf_content.Complete -= Tf_content_Complete;
                tf_content.Complete += Tf_content_Complete;
                tf_content.StartAnimating();
            }));
            t.CanNotBeReused();
            t.CancelOnDeath = tweenCancelationToken;
        }));
        t.CanNotBeReused();
        t.CancelOnDeath = tweenCancelationToken;
        break;
    }
}

/// <summary>
/// A step of the bubble's frames: its text stands again where its title leaves room for it.
/// </summary>
private void EnterFrameHandler(object sender, EventArgs e)
{
    RefreshDisplay();
}

public void EndAnim()
{
    // A bubble that never showed a line has no side to fade on.
    switch (vo?.MessageStyle)
    {
    case MissionVO.Dialog_MessageStyle.DMS_LEFT:
        Animation.Tween.To(this, 0.3f, new { alpha = 0 }, new Action(() =>
        {
            // Complete is raised after the 0.3 s fade, then the text is stopped and the bubble
            // removed.
            CompleteMe();
            Kill();
        }));
        break;

    case MissionVO.Dialog_MessageStyle.DMS_RIGHT:
        Animation.Tween.To(this, 0.3f, new { alpha = 0 }, new Action(() =>
        {
            CompleteMe();
            Kill();
        }));
        break;
    }
}

public void Kill()
{
    if (tf_content != null)
    {
        tf_content.Stop();
        tf_content.Complete -= Tf_content_Complete;
    }

    // Removal happens only while the bubble is still a child of its parent, so a second Kill skips
    // it.
    if (this.Parent != null && this.Parent.Contains(this))
        this.Parent.RemoveChild(this);
}

private void RefreshDisplay()
{
    if (vo.Title == null)
    {
        mc_titleBackground.Visible = false;
        mc_title.Visible = false;
    }
    else
    {
        mc_titleBackground.Visible = true;
        mc_title.Visible = true;
        tf_title.Text = vo.Title;
        // Centres the title in its background: a 200-wide background and an 80-wide title give X =
        // 60.
        tf_title.X = (mc_titleBackground.Width - tf_title.Width) / 2;
        tf_title.Y = (mc_titleBackground.Height - tf_title.Height) / 2;
    }

    tf_content.Text = vo.Content;
    // The text's bottom sits at 30, or at 130 under a title: a 50-high text under a title gets Y =
    // 80.
    int height = vo.Title == null ? 30 : 130;
    tf_content.Y = height - tf_content.TextHeight;
}
private void CompleteMe()
{
    if (this.Complete != null)
        this.Complete(this, null);
}
private void Tf_content_Complete(object sender)
{
    // One-shot: it unsubscribes itself before marking the bubble done.
    tf_content.Complete -= Tf_content_Complete;
    IsCompleted = true;
}
#endregion
}
}
