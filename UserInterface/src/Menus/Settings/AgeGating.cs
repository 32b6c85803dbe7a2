/*
 * A pop-up menu built on PopUpMenu for entering age and gender. It has an age input with default
 * text, female and male checkboxes, valid and invalid age displays, a gender error text and a
 * disclaimer. Its one piece of logic decides whether choosing a gender is optional: a nullable
 * override set through DebugGenderOptional wins, and without one the answer comes from the player
 * profile. Its lifecycle overrides and handlers have empty bodies.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Events;

using Ixtarex.Engine;
using UserInterface.Utilities;

using UserInterface.Menus.Main;
using UserInterface.Menus.Setting.Controls;
using Game;
using Ixtarex.OnlinePlatform;

namespace UserInterface.Menus.Settings
{
    public class AgeGating: PopUpMenu
    {
        private TextBase tf_title;
        private TextBase tf_enterAge;
        private TextBase tf_selectGender;
        private TextBase tf_input;
        private TextBase tf_inputDefault;
        private Sprite mc_inputBox;
        private AgeGatingCheckbox mc_checkBoxFemale;
        private AgeGatingCheckbox mc_checkBoxMale;
        private TextBase tf_invalidAge;
        private Sprite mc_validAge;
        private TextBase tf_disclaimer;

        private BitmapBase mc_ageGlow;

        private TweenMax tween1;

        private TextBase tf_invalidGender;
        /// <summary>
        /// Null means no override is set. True or false replaces the profile check in
        /// IsGenderOptional.
        /// </summary>
        private bool? _debugGenderOptional = null;
        public bool IsGenderOptional
        {
            // Example: with _debugGenderOptional null and Gender null, the result is true. Once
            // Gender is set, it turns false.
            get
            {
                // With no override, gender is optional only while the active session user's gender
                // is still Undefined. For example, an override of false forces a gender choice
                // even for an Undefined user. When no override is set,
                // PlayerProfileComponent.Instance and its MyUserDetails must both be non-null,
                // since both are dereferenced here.
                return (_debugGenderOptional != null) ? (bool)_debugGenderOptional : (PlayerProfileComponent.Instance.MyUserDetails.Gender == null);
            }
        }

        /// <summary>
        /// Write-only. Setting true makes IsGenderOptional true even when the profile's Gender is
        /// non-null. Setting null again hands the answer back to the profile.
        /// </summary>
        public bool? DebugGenderOptional
        {
            set
            {
                _debugGenderOptional = value;
            }
        }
        
        protected override void Init()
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

        protected override void OnPush(object sender, MenuEventArgs e)
        {
        }

        private void InputTextChangedHandler(object sender, EventArgs args)
        {
        }

        private void MaleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void FemaleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        void PrivacyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        void TermsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        void EulaTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Receives a SetUserDetailsResponse. Its body is empty, so a response changes nothing in
        /// this pop-up.
        /// </summary>
        private void AgeGatingCallback(SetUserDetailsResponse obj)
        {
        }

        private void ShowBirthdayPopup()
        {
        }

        private void OnStageResized(object sender, EventArgs e)
        {
        }
        
        public override void OnBackKeyPress()
        {
        }
        private void DisplayValid()
        {
        }
        private void DisplayInvalid()
        {
        }
    }
}
