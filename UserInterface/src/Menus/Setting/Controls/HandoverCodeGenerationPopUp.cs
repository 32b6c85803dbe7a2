/*
 * A pop-up menu built on PopUpMenu that holds text fields for a title, a transfer code,
 * instructions, a time-remaining label and a warning, plus a TimerText for the remaining time. Its
 * lifecycle overrides, its app resume and minimize handlers and its touch handler all have empty
 * bodies, so none of them runs code of its own.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Events;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
    public class HandoverCodeGenerationPopUp : PopUpMenu
    {
        private TextBase tf_title;
        private TextBase tf_transferCode;
        private TextBase tf_instructions;
        private TextBase tf_timeRemainingLabel;
        private TimerText tf_timeRemaining;
        private TextBase tf_warning;

        protected override void Init()
        {
        }
        
        protected override void Destroy()
        {
        }

        protected override void RegisterFocusedListeners()
        {
        }

        private void World_AppResumed()
        {
        }

        private void World_AppMinimized()
        {
        }

        protected override void UnregisterFocusedListeners()
        { 
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        private void EndTaskTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
    }
}
