/*
 * Debug menu that adds nothing to MenuBase beyond declaring IFastAccess; its focus-in and
 * focus-out overrides only call the base versions.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
    public class AnimationSandbox : MenuBase, IFastAccess
    {
        protected override void OnFocusIn(Object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }

        protected override void OnFocusOut(Object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }
    }
}
