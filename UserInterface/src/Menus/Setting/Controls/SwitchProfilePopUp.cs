/*
 * A PopUpMenu subclass that overrides the base menu's life-cycle hooks: Init and Destroy,
 * registration and removal of focused listeners, and the push, pop, focus-in and focus-out events.
 * It holds a title text field, two label fields and two input fields. It also declares touch
 * handlers for an action and for closing, plus ActionCallback, which receives a
 * UserInterfaceRequestResponse.
 */
using System;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Setting;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Shop.Controls;

namespace UserInterface.Menus.Setting.Controls
{
    public class SwitchProfilePopUp : PopUpMenu
    {
		private TextBase tf_title;
        private TextBase tf_label1;
        private TextBase tf_label2;
        private TextBase tf_input1;
        private TextBase tf_input2;
		
		public SwitchProfilePopUp()
        {
		}

        protected override void Init()
        {
		}
		
		protected override void Destroy()
        {
		}
		
		protected override void RegisterFocusedListeners()
        {
		}
		
		protected override void UnregisterFocusedListeners()
        {
		}
		
		protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
		}

        protected override void OnPop(object sender, EventArgs e)
        {
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
        }
		
		private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
		}
		
		private void ActionCallback(UserInterfaceRequestResponse obj)
        {
        }
		
		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
    }
}
