using MissionVO = UserInterface.Bridges.Mission.VO;
using Components = UserInterface.Components;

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
using UserInterface.Components;
using static Game.DialogComponent;

namespace UserInterface.Menus.SOLO.Controls
{
[FastAccess]
public partial class Dialog : Components.PopUpMenu
{
#region Variables

private string bossVo;
/// <summary>
/// Set only by ProcessDialog once the index passes the last line; the close and skip buttons pop
/// the menu only when it is true.
/// </summary>
private bool isAllCompleted = false;
private DialogTrigger dialogTrigger;
/// <summary>
/// True when the menu holding this pop-up is the HUD; it picks the scale-in and scale-out path in
/// OnFocusIn and OnPop.
/// </summary>
private bool isCalledByHud;

private Animation.TweenCancellationToken tweenCancelationToken;

private Collections.List<MissionVO.DialogVO> dialogs;
/// <summary>
/// Index of the line on show; OnMessageComplete moves to the one after it.
/// </summary>
private int currentDialogIndex;
/// <summary>
/// The bubble and character of the line on show; TouchTapHandler clears both after ending that
/// bubble.
/// </summary>
private DialogMessage currentMessage;
private DialogCharacter currentToon;

private DialogMessage mc_leftMsg;
private DialogMessage mc_rightMsg;
private DialogCharacter mc_leftToon;
private DialogCharacter mc_rightToon;

#endregion
#region Constructors

public Dialog()
{
    InitSymbols();
    this.tweenCancelationToken = new Animation.TweenCancellationToken();
}
#endregion

#region Methods

protected override void Init()
{
    // The menu's own set-up first: its push, focus and pop handlers (its listeners) hang on it.
    base.Init();

    // The mission's dialog the pop-up is pushed with: its lines and what triggered it.
    DialogMission mission = UserInterface.Managers.RootManager.Instance?.PopUpStack.CurrentParam as DialogMission;
    // A missing mission or list gives an empty list, so ProcessDialog(0) below only sets
    // isAllCompleted, and the first close or skip pops the menu.
    dialogs = mission?.DialogList?.ConvertAll(line => new MissionVO.DialogVO(line, false)) ?? new Collections.List<MissionVO.DialogVO>();
    // With no mission the trigger stays null; OnPop checks for that before using it.
    dialogTrigger = mission == null ? null : new DialogTrigger(mission.TriggerType);

    if (mc_focusTarget == null)
        AppFocusLostHandler();

    ProcessDialog(0);
}

protected override void Destroy()
{
    // Cancels the tweens bound to this token before the views go away.
    tweenCancelationToken.Invoke();

    mc_skipTransition.Hide();
    for (int i = 0; i < dialogs.Count; i++)
    {
        dialogs[i].DialogTextureView = null;
    }

    if (mc_leftMsg != null)
    {
        // The flag is reset before the fade and removal of each bubble.
        mc_leftMsg.IsCompleted = false;
        mc_leftMsg.EndAnim();
        mc_leftMsg.Kill();
    }
    if (mc_rightMsg != null)
    {
        mc_rightMsg.IsCompleted = false;
        mc_rightMsg.EndAnim();
        mc_rightMsg.Kill();
    }
    mc_rightToon.Kill();
    mc_leftToon.Kill();

    dialogTrigger = null;
    mc_leftToon = null;
    mc_rightToon = null;

    dialogs.Clear();
    dialogs = null;
}

protected override void RegisterBaseListeners()
{
    mc_close.TouchEnd += CloseTouchEndHandler;
    mc_ui.TouchTap += TouchTapHandler;
    mc_skipTransition.TouchEnd += SkipTransitionTouchEndHandler;
    Engine.GameApplication.Instance.AppFocusGained += AppFocusGainedHandler;
    Engine.GameApplication.Instance.AppFocusLost += AppFocusLostHandler;
}

protected override void UnregisterBaseListeners()
{
    mc_close.TouchEnd -= CloseTouchEndHandler;
    mc_ui.TouchTap -= TouchTapHandler;
    mc_skipTransition.TouchEnd -= SkipTransitionTouchEndHandler;

    Engine.GameApplication.Instance.AppFocusGained -= AppFocusGainedHandler;
    Engine.GameApplication.Instance.AppFocusLost -= AppFocusLostHandler;
}

protected override void OnPush(object sender, Engine.UI.Controls.MenuEventArgs e)
{
}

protected override void OnFocusIn(object sender, EventArgs e)
{
    if (MyMenu != null)
    {
        isCalledByHud = MyMenu is UserInterface.Menus.HUD.HUD;
    }

    // Boss mode uses full scale; any other mode keeps the current scale.
    switch (Game.GameManager.GameMode)
    {
        // Worked case: in Boss mode from the HUD, the root is set to 1 and that 1 is saved as the
        // target below. The root then drops to 0.1 and tweens back to 1 over 0.3 s.
        case Game.GameMode.Boss:
            mc_smallScaleRoot.ScaleX = mc_smallScaleRoot.ScaleY = 1f;
            break;
    }

    if (isCalledByHud)
    {
        // The scale to grow back to, read before the root is shrunk to 0.1.
        float scale = mc_smallScaleRoot.ScaleX;
        mc_dialogEffectGrp.Visible = false;
        mc_smallScaleRoot.ScaleX = mc_smallScaleRoot.ScaleY = 0.1f;
        new Animation.Tween(mc_smallScaleRoot, 0.3f, new { scaleY = scale, scaleX = scale }, () =>
        {
            // The description and effects stay hidden until the grow-in ends.
            descriptionHolder.Visible = true;
            mc_dialogEffectGrp.Visible = true;
        }).CanNotBeReused();

        // Only the HUD path tells the trigger that the pop-up is now showing.
        dialogTrigger.OnPopUpIsActive();
        mc_smallScaleRoot.ValidateTransformNow();
    }
    else
    {
        mc_smallScaleRoot.ValidateTransformNow();
        descriptionHolder.Visible = true;
        mc_dialogEffectGrp.Visible = true;
    }
    // The skip button takes the root's scale as it reads at this point.
    mc_skipTransition.ScaleX = mc_skipTransition.ScaleY = mc_smallScaleRoot.ScaleX;
}

protected override void OnPop(object sender, EventArgs e)
{
    if (isCalledByHud)
    {
        descriptionHolder.Visible = false;
        mc_dialogEffectGrp.Visible = false;
        // Shrinks back to 0.1 over 0.2 s; the description and effects are hidden first.
        new Animation.Tween(mc_smallScaleRoot, 0.2f, new { scaleY = 0.1f, scaleX = 0.1f }, () =>
        {
        }).CanNotBeReused();
        dialogTrigger.OnPopUpClosed();


    }

    // The finished callback runs on every pop, whether the HUD opened the pop-up or not.
    if (dialogTrigger != null && dialogTrigger.IndexOfDialogFinished != null)
    {
        dialogTrigger.IndexOfDialogFinished.TryInvokeDelegate();
    }
}

private void AppFocusLostHandler()
{
    Ixtarex.Log.Info("Dialog.AppFocusLostHandler");
}

private void AppFocusGainedHandler()
{
    Ixtarex.Log.Info("Dialog.AppFocusGainedHandler");
}

private void SkipTransitionTouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
{
    // Once every line has been shown, skip closes the menu; before that it only ends the current
    // lines.
    if (isAllCompleted)
    {
        MyParent.Pop();
        return;
    }

    GotoEnd();

}

private void CloseTouchEndHandler(object sender, Flash.TouchEventArgs touchEvent)
{
    // Only a touch-end event passes; a null event, which OnBackKeyPress sends, passes too.
    if (touchEvent != null && touchEvent.Type != Flash.TouchEventArgs.TouchType.TYPE_TOUCHEND)
        return;

    if (!isAllCompleted)
        GotoEnd();
    else
        MyParent.Pop();
}

private void TouchTapHandler(object sender, Flash.TouchEventArgs touchEvent)
{
    // Without both bubbles a tap does nothing.
    if (mc_leftMsg == null || mc_rightMsg == null)
        return;
    // If neither bubble has finished typing its text, both are ended at once.
    if (!mc_leftMsg.IsCompleted && !mc_rightMsg.IsCompleted)
    {
        GotoEnd();
        return;
    }

    // A finished bubble is faded out and its character set idle; clearing current keeps a later
    // tap from ending it again.
    if (currentMessage != null && currentToon != null)
    {
        currentToon.PlayIdleAnim();
        currentMessage.EndAnim();
        currentMessage = null;
        currentToon = null;
    }
}
public override void OnBackKeyPress()
{
    CloseTouchEndHandler(null, null);
}

private void ProcessDialog(int index)
{
    // Past the last line the dialog is marked done and nothing more is shown. With 3 lines,
    // indexes 0 to 2 show and index 3 ends here.
    if (index >= dialogs.Count)
    {
        isAllCompleted = true;
        return;
    }
    var dialog = dialogs[index];
    // The line's style picks the side; a style that is neither left nor right keeps the bubble and
    // character of the line before.
    if (dialog.MessageStyle == MissionVO.Dialog_MessageStyle.DMS_LEFT)
    {
        mc_leftMsg.VO = dialog;
        mc_leftToon.VO = dialog.Character;

        currentMessage = mc_leftMsg;
        currentToon = mc_leftToon;
    }
    else if (dialog.MessageStyle == MissionVO.Dialog_MessageStyle.DMS_RIGHT)
    {
        mc_rightMsg.VO = dialog;
        mc_rightToon.VO = dialog.Character;
        currentMessage = mc_rightMsg;
        currentToon = mc_rightToon;
    }

    // Both characters go idle first, so only the speaker below talks.
    mc_leftToon.PlayIdleAnim();
    mc_rightToon.PlayIdleAnim();

    if (dialog.Character != null)
    {
        currentToon.PlayTalkAnim();
        // Moving the speaker and its bubble to the last child index draws them above the other
        // side.
        currentToon.Parent.SetChildIndex(currentToon, currentToon.Parent.NumChildren - 1);
        currentMessage.Parent.SetChildIndex(currentMessage, currentMessage.Parent.NumChildren - 1);
    }
    currentDialogIndex = index;
    // The bubble is reset with EndAnim before AnimIn plays it in.
    currentMessage.EndAnim();
    currentMessage.AnimIn();

    var message = currentMessage;
    EventHandler completeHandler = null;
    // The handler removes itself before advancing, so each Complete moves the dialog on by one
    // line only. This matters because the same bubble object is reused for later lines on its
    // side.
    completeHandler = (sender, e) =>
    {
        message.Complete -= completeHandler;
        OnMessageComplete(sender);
    };
    message.Complete += completeHandler;

    if (dialog.DialogTextureView != null)
    {
        OnDialogTextureRendered(null);
    }
}
private void GotoEnd()
{
    // Marks the current bubble done, then fades both bubbles and sets both characters idle,
    // whichever one is speaking.
    currentMessage.IsCompleted = true;

    if (mc_skipTransition != null)
        mc_skipTransition.Visible = false;

    foreach (DialogMessage dlgMsg in new DialogMessage[] { mc_leftMsg, mc_rightMsg })
        dlgMsg.EndAnim();

    foreach (DialogCharacter dlgCharacter in new DialogCharacter[] { mc_leftToon, mc_rightToon })
    {
        dlgCharacter.PlayIdleAnim();
    }
}
private void ReleaseVFXs()
{
    mc_dialogEffectGrp.Dispose();
}
private void OnMessageComplete(object param)
{
    ProcessDialog(currentDialogIndex + 1);
}
private void OnDialogTextureRendered(object param)
{
}
#endregion
}
}
