using Flash = Ixtarex.Engine.UI.Flash.Display;
using Engine_UI = Ixtarex.Engine.UI;
using Components = UserInterface.Components;

namespace UserInterface.Menus.SOLO.Controls
{
/// <summary>
/// Designer code for Dialog: the children of its timeline that it names, and the menu and stack it
/// shows on.
/// </summary>
public partial class Dialog
{
private Flash.Sprite mc_focusTarget;
private Flash.Sprite mc_close;
private Flash.Sprite mc_ui;
private Components.ContainerBase mc_skipTransition;
private Flash.Sprite mc_smallScaleRoot;
private Flash.Sprite mc_dialogEffectGrp;

private Flash.Sprite descriptionHolder
{
    get { return GetAS3Member<Flash.Sprite>("descriptionHolder"); }
}

/// <summary>
/// The menu the dialog shows over (null off a menu).
/// </summary>
private Engine_UI.Controls.Menu MyMenu
{
    get { return Engine_UI.Controls.Menu.Holding(this); }
}

/// <summary>
/// The stack the dialog leaves: the root's pop-up stack.
/// </summary>
private Engine_UI.Controls.MenuStack MyParent
{
    get { return UserInterface.Managers.RootManager.Instance.PopUpStack; }
}
}

/// <summary>
/// What triggered a mission's dialog, which hears when its pop-up is up and when it closed, and
/// what runs once the dialog is over.
/// </summary>
public class DialogTrigger
{
    public DialogTrigger(Game.DialogComponent.DialogTrigger type)
    {
        Type = type;
    }

    public Game.DialogComponent.DialogTrigger Type { get; }

    /// <summary>
    /// Whether the dialog's pop-up is up.
    /// </summary>
    public bool IsPopUpActive { get; private set; }

    /// <summary>
    /// Runs once the dialog's last line is over.
    /// </summary>
    public System.Action IndexOfDialogFinished;

    public void OnPopUpIsActive()
    {
        IsPopUpActive = true;
    }

    public void OnPopUpClosed()
    {
        IsPopUpActive = false;
    }
}

internal static class DelegateExtensions
{
    /// <summary>
    /// Runs the action, its failure logged rather than thrown.
    /// </summary>
    public static void TryInvokeDelegate(this System.Action action)
    {
        try
        {
            action?.Invoke();
        }
        catch (System.Exception e)
        {
            Ixtarex.Log.Error(e.Message, exception: e);
        }
    }
}
}
