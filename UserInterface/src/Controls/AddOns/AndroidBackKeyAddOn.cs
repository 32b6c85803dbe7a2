using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Controls.AddOns
{
    /// <summary>
    /// An add-on of a menu (a child of it) that hands the device's back key, heard by the root, to the menu
    /// it stands in while it is on the stage.
    /// </summary>
    public class AndroidBackKeyAddOn : Sprite
    {
        public AndroidBackKeyAddOn()
        {
            AddedToStage += (sender, e) => RootManager.Instance.BackKeyPress += BackKeyPressHandler;
            RemovedFromStage += (sender, e) => RootManager.Instance?.BackKeyPress -= BackKeyPressHandler;
        }

        private void BackKeyPressHandler(object sender, EventArgs e)
        {
            (Parent as MenuBase)?.OnBackKeyPress();
        }
    }
}
