/*
 * A pop-up menu built on PopUpMenu for entering a handover code. It keeps title, input,
 * empty-state and instruction text fields and a sprite hit zone over the input. Its lifecycle
 * overrides, keyboard, hit-zone, text, focus and button handlers and RefreshDisplay all have empty
 * bodies, so none of them runs code of its own.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine;
using Game;
using Ixtarex.OnlinePlatform;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
    public class HandoverCodeRetrievingPopUp : PopUpMenu
    {
        private TextBase tf_title;
        private TextBase tf_input;
        private TextBase tf_empty;
        private TextBase tf_instructions;
        private Sprite mc_inputHitzone;

        /// <summary>
        /// Static, so one value is shared by every instance and can be read or set from any code,
        /// with or without a pop-up. It starts false, and nothing in this class changes it.
        /// </summary>
        public static bool LinkingProfileMaybeTimeout = false;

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

        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Takes a single bool, so it matches the Action&lt;bool&gt; that UseHandoverCode accepts
        /// and can be passed to it as that callback.
        /// </summary>
        public void UseHandoverCodeCallback(bool result)
        {
        }

        /// <summary>
        /// Declared async void, so a caller cannot await it or catch exceptions it throws. Any
        /// result can only come back through callback.
        /// </summary>
        public async void UseHandoverCode(string _code, Action<bool> callback)
        {
        }

        private void ShowHandoverCodeSuccessPopup()
        {
        }

        private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
        {
        }

        private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
        {
        }

        private void HitzoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void HitzoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void TextChangedHandler(object sender, EventArgs args)
        {
        }

        //focus events
        private void InputFocusInHandler(object sender, FocusEventArgs e)
        {
        }

        private void InputFocusOutHandler(object sender, FocusEventArgs e)
        {
        }

        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        public override void OnBackKeyPress()
        {
        }

        private void RefreshDisplay()
        {
        }
    }
}
