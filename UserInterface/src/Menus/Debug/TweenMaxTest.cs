/*
 * Debug menu for trying tweens and colour effects on a bitmap. Init prepares the shadow clip, the
 * nine-slice component and six numeric up-downs, and creates the ColorChannelsVO. OnFocusIn wires
 * the tab, filter, direction, ease and wave lists each time the menu gains focus. While focused, a
 * tap on the background tweens mc_target to the tapped spot over the chosen duration, replacing
 * any running tween. RefreshData zeroes the channel values, and RefreshDisplay reapplies them to
 * the target and writes them back into the up-downs and the nine-slice size fields.
 */
using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;
using Util = Lang.Util;

namespace UserInterface.Menus.Debug
{
    partial class TweenMaxTest : MenuBase, IFastAccess
    {
        /// <summary>
        /// The tween in flight, if any; it is killed before a new one starts and on Destroy.
        /// </summary>
        TweenMax tween;
        /// <summary>
        /// RefreshDisplay shows its ToString in the shadow clip's wave text.
        /// </summary>
        EaseDelegate ease;

        Sprite mc_bg;
        BitmapBase mc_target;
        BitmapBase mc_skull;

        /// <summary>
        /// Read only when a tap starts a tween, so changing it does not alter a tween already
        /// running.
        /// </summary>
        NumericUpDown cmp_durationUpDown;

        NumericUpDown cmp_brightnessUpDown;
        NumericUpDown cmp_contrastUpDown;
        NumericUpDown cmp_saturationUpDown;

        /// <summary>
        /// RefreshDisplay sets these to the nine-slice component's centre rectangle width and
        /// height.
        /// </summary>
        NumericUpDown cmp_nineSliceWidthUpDown;
        NumericUpDown cmp_nineSliceHeightUpDown;

        Sprite mc_colorPicker;

        #region Initialisation

        protected override void Init()
        {
            base.Init();

            Util.SetupComponent(this.mc_shadow);
            Util.SetupComponent(this.cmp_nineSlice);

            Util.SetupComponent<NumericUpDown>(this.cmp_durationUpDown);
            Util.SetupComponent<NumericUpDown>(this.cmp_brightnessUpDown);
            Util.SetupComponent<NumericUpDown>(this.cmp_contrastUpDown);
            Util.SetupComponent<NumericUpDown>(this.cmp_saturationUpDown);
            Util.SetupComponent<NumericUpDown>(this.cmp_nineSliceWidthUpDown);
            Util.SetupComponent<NumericUpDown>(this.cmp_nineSliceHeightUpDown);

            this.colorChannelValues = new ColorChannelsVO();
        }

        protected override void Destroy()
        {
            base.Destroy();

            // Killing the tween stops it from moving mc_target after teardown; the null check
            // covers a menu that never tweened.
            if (this.tween != null)
            {
                this.tween.Kill();
                this.tween = null;
            }
        }
        #endregion Initialisation

        #region Tween Event Handlers

        void OnStart(ITween tween, System.Object param)
        {
        }

        void OnUpdate(ITween tween, System.Object param)
        {
        }

        void OnComplete(ITween tween, System.Object param)
        {
        }
        #endregion Tween Event Handlers
        #region Component Event Handlers

        protected override void OnFocusIn(Object sender, EventArgs e)
        {

            base.OnFocusIn(sender, e);

            // This runs on every focus-in, after the base handler; the filter list allows several
            // filters to be selected at once.
            Util.SetupComponent(this.mc_tabs, TabsItemDataHandler, null, TabsItemSelectHandler, TabsItemDeselectionHandler);

            Util.SetupComponent(this.mc_filterList, FilterItemDataHandler, null, FilterItemSelectHandler, FilterItemDeselectHandler, ListView.SELECTION_MULTIPLE);

            Util.SetupComponent(this.mc_directionList);
            Util.SetupComponent(this.mc_easeList);
            Util.SetupComponent(this.mc_waveList);
        }
        #endregion Component Event Handlers


        #region Tabs List Event Handlers

        void TabsItemDataHandler(Object sender, ListViewItemEventArgs e)
        {

        }

        void TabsItemSelectHandler(Object sender, ListViewItemEventArgs e)
        {

        }

        void TabsItemDeselectionHandler(Object sender, ListViewItemEventArgs e)
        {

        }
        #endregion Tabs List Event Handlers
        #region Filter List Event Handlers

        void FilterItemSelectHandler(Object sender, ListViewItemEventArgs e)
        {

        }

        void FilterItemDeselectHandler(Object sender, ListViewItemEventArgs e)
        {

        }
        #endregion Filter List Event Handlers
        #region Send Commands

        /// <summary>
        /// A tap on the background tweens the target there, over the duration picked (seconds).
        /// </summary>
        void BackgroundTouchTap(Object sender, TouchEventArgs touchEvent)
        {
            if (this.tween != null)
            {
                // The running tween is killed first so the old and new tweens do not both drive X
                // and Y.
                this.tween.Kill();
            }
            // The target's X and Y are in its parent's space, so the stage point is converted
            // there. For an unscaled, unrotated parent at stage (100, 50), a tap at (300, 200)
            // becomes (200, 150).
            Ixtarex.Engine.Vector2 at = this.mc_target.Parent.GlobalToLocal(touchEvent.LocationInStage);
            this.tween = TweenMax.To(this.mc_target, this.cmp_durationUpDown.Value, new { X = at.X, Y = at.Y });
            // Callbacks are set on each new tween right after it is created; the three handlers
            // have empty bodies.
            this.tween.OnStart = this.OnStart;
            this.tween.OnUpdate = this.OnUpdate;
            this.tween.OnComplete = this.OnComplete;
        }
        #endregion Send Commands
        #region Components Event Handlers

        void DurationUpDownChangeHandler(float newValue, float prevValue)
        {
        }


        void ColorMatrixUpDownChangeHandler(float newValue, float prevValue)
        {

        }

        void LevelUpBtnTouchEndHandler(Object sender, TouchEventArgs touchEvent)
        {
            if (sender == this.mc_shadow.btn_levelUp)
            {
                // Steps the shadow clip forward one frame but no further than frame 2: frame 1
                // becomes 2, and frame 2 stays 2.
                this.mc_shadow.GotoAndStop(System.Math.Min(2, this.mc_shadow.CurrentFrame + 1));
            }
        }

        void ColorPickerTouchEndHandler(Object sender, TouchEventArgs touchEvent)
        {

        }

        void NineSliceChangeHandler(float newValue, float prevValue)
        {

        }

        void NineSliceRandomTouchEndHandler(Object sender, TouchEventArgs touchEvent)
        {

        }

        void NineSliceOriginTouchEndHandler(Object sender, TouchEventArgs touchEvent)
        {

        }
        #endregion Components Event Handlers
        #region Helper Methods

        protected override void RegisterFocusedListeners()
        {
            // UnregisterFocusedListeners removes exactly these six, so the two methods must be
            // edited together.
            this.mc_bg.TouchTap += this.BackgroundTouchTap;
            this.cmp_durationUpDown.Change += this.DurationUpDownChangeHandler;
            this.cmp_brightnessUpDown.Change += this.ColorMatrixUpDownChangeHandler;
            this.cmp_contrastUpDown.Change += this.ColorMatrixUpDownChangeHandler;
            this.cmp_saturationUpDown.Change += this.ColorMatrixUpDownChangeHandler;
            this.mc_colorPicker.TouchEnd += this.ColorPickerTouchEndHandler;

        }

        protected override void UnregisterFocusedListeners()
        {
            this.mc_bg.TouchTap -= this.BackgroundTouchTap;
            this.cmp_durationUpDown.Change -= this.DurationUpDownChangeHandler;
            this.cmp_brightnessUpDown.Change -= this.ColorMatrixUpDownChangeHandler;
            this.cmp_contrastUpDown.Change -= this.ColorMatrixUpDownChangeHandler;
            this.cmp_saturationUpDown.Change -= this.ColorMatrixUpDownChangeHandler;
            this.mc_colorPicker.TouchEnd -= this.ColorPickerTouchEndHandler;
        }

        void DrawColorPicker()
        {
        }

        void RefreshData()
        {
            // Zero is the neutral value here: RefreshDisplay passes these straight to
            // SetColorMatrix, where ColorMatrixTest's unchanged image also sends 0.
            this.colorChannelValues.brightness = 0;
            this.colorChannelValues.contrast = 0;
            this.colorChannelValues.hue = 0;
            this.colorChannelValues.saturation = 0;
            this.colorChannelValues.red = 0;
            this.colorChannelValues.green = 0;
            this.colorChannelValues.blue = 0;

            this.RefreshDisplay();

        }

        void RefreshDisplay()
        {
            UserInterface.Utilities.Colorize.ClearColorTransform(this.mc_target);
            UserInterface.Utilities.Colorize.SetColorMatrix(this.mc_target, this.colorChannelValues.brightness, this.colorChannelValues.contrast, this.colorChannelValues.saturation);
            this.mc_shadow.txt_wave.Text = this.ease.ToString();
            // Writes the applied values back into the up-downs so the controls show what the
            // target uses.
            this.cmp_saturationUpDown.SetValue(this.colorChannelValues.saturation, false);
            this.cmp_brightnessUpDown.SetValue(this.colorChannelValues.brightness, false);
            this.cmp_contrastUpDown.SetValue(this.colorChannelValues.contrast, false);
            // The nine-slice up-downs take the current centre rectangle size.
            this.cmp_nineSliceWidthUpDown.SetValue(this.cmp_nineSlice.CenterRect.Width, false);
            this.cmp_nineSliceHeightUpDown.SetValue(this.cmp_nineSlice.CenterRect.Height, false);
            // Wipes anything drawn on the colour picker.
            this.mc_colorPicker.Graphics.Clear();
        }
        #endregion Helper Methods
    }
}
