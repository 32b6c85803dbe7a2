/*
 * Defines a parameter object and a pop-up built on PopUpMenu. The pop-up is shown through the
 * static DisplayCaptchaPopUp, which pushes the pop-up's type together with that object onto the
 * root manager's pop-up stack. The pop-up overrides its base's lifecycle hooks: Init, Destroy,
 * listener registration, OnPush and OnFocusIn. It also declares touch handlers for submit and
 * close, handlers for list items, and a handler that takes a PopUpAnswer. Its state is the param,
 * a captcha response, a validation response and an Action callback field that starts as null.
 */
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using System;
using Ixtarex.Engine.UI.Flash.Events;
using Game;
using UserInterface.Controls.GenericAlert;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// Holds the values the pop-up is pushed with. Its two flags can be written but not read
    /// through their properties, while the title and message strings are auto-implemented and can
    /// be read as well as written.
    /// </summary>
    public class CaptchaPopUpParam
    {
        private bool _skipTimeInterval;

        private bool _validated;

        public bool SkipTimeInterval
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public bool Validated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// The pop-up's title and its message.
        /// </summary>
        public string PopupTitle { get; set; }

        public string SecurecodePopupMessage { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CaptchaPopUpParam() { }
    }

    /// <summary>
    /// Lives on the root manager's pop-up stack rather than being placed by hand; callers reach it
    /// through DisplayCaptchaPopUp below.
    /// </summary>
    public class CaptchaPopUp : PopUpMenu, IFastAccess
    {
        private CaptchaPopUpParam _param;

        private CaptchaResponse _captchaResponse;

        private CaptchaValidationResponse _validationResponse;

        TextBase tf_title;

        TextBase tf_question;

        public Action Callback
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Starts as null, and the Callback property exposes only a setter, so no outside code can
        /// read the action back.
        /// </summary>
        private Action _callback = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CaptchaPopUp() { }

        /// <summary>
        /// Pushes the pop-up on the root's pop-up stack with that param.
        /// </summary>
        public static void DisplayCaptchaPopUp(CaptchaPopUpParam param)
        {
            // Only the type is passed, so this method creates no instance and returns nothing a
            // caller could keep; param travels with the type.
            UserInterface.Managers.RootManager.Instance.PopUpStack.Push(typeof(CaptchaPopUp), param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Destroy() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, MenuEventArgs e) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, EventArgs e) { }

        #region Event Handlers
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubmitBtnTouchEndHandler(object sender, TouchEventArgs touchEvent) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent) { }

        /// <summary>
        /// These three take ListViewItemEventArgs, the same argument type ListBase.ItemData hands
        /// to FreemiumBar's currency handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChampionsItemSelectionHandler(object sender, ListViewItemEventArgs e) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChampionsItemDeselectionHandler(object sender, ListViewItemEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBanPopUpCallback(object sender, PopUpAnswer args)
        {
        }
        #endregion
    }
}
