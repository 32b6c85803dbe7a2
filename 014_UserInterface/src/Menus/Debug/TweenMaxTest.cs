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
        ITween tween;
        EaseDelegate ease;

        Sprite mc_bg;
        BitmapBase mc_target;
        BitmapBase mc_skull;

        NumericUpDown cmp_durationUpDown;

        NumericUpDown cmp_brightnessUpDown;
        NumericUpDown cmp_contrastUpDown;
        NumericUpDown cmp_saturationUpDown;

        NumericUpDown cmp_nineSliceWidthUpDown;
        NumericUpDown cmp_nineSliceHeightUpDown;

        Sprite mc_colorPicker;

        #region Initialisation

        protected override void Init()
        {
            base.Init();

            this.SetupComponent(this.mc_target.mc_shadow);
            this.SetupComponent(this.cmp_nineSlice);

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

        void BackgroundTouchTap(Object sender, TouchEventArgs touchEvent)
        {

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
                this.mc_shadow.currentFrame = System.Math.Min(2, this.mc_shadow.currentFrame + 1);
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
            AddObjectListener(this.mc_bg, EventHandler.TAP, this.BackgroundTouchTap);
            AddObjectListener(this.cmp_durationUpDown, EventHandler.CHANGE, this.DurationUpDownChangeHandler);
            AddObjectListener(this.cmp_brightnessUpDown, EventHandler.CHANGE, this.ColorMatrixUpDownChangeHandler);
            AddObjectListener(this.cmp_contrastUpDown, EventHandler.CHANGE, this.ColorMatrixUpDownChangeHandler);
            AddObjectListener(this.cmp_saturationUpDown, EventHandler.CHANGE, this.ColorMatrixUpDownChangeHandler);
            AddObjectListener(this.mc_colorPicker, EventHandler.TOUCH_END, this.ColorPickerTouchEndHandler);

        }

        protected override void UnregisterFocusedListeners()
        {
            RemoveObjectListener(this.mc_bg, EventHandler.TAP, this.BackgroundTouchTap);
            RemoveObjectListener(this.cmp_durationUpDown, EventHandler.CHANGE, this.DurationUpDownChangeHandler);
            RemoveObjectListener(this.cmp_brightnessUpDown, EventHandler.CHANGE, this.ColorMatrixUpDownChangeHandler);
            RemoveObjectListener(this.cmp_contrastUpDown, EventHandler.CHANGE, this.ColorMatrixUpDownChangeHandler);
            RemoveObjectListener(this.cmp_saturationUpDown, EventHandler.CHANGE, this.ColorMatrixUpDownChangeHandler);
            RemoveObjectListener(this.mc_colorPicker, EventHandler.TOUCH_END, this.ColorPickerTouchEndHandler);
        }

        void DrawColorPicker()
        {
        }

        void RefreshData()
        {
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
            this.mc_target.transform.Reset();
            this.mc_target.filters = new ColorFilter(this.colorChannelValues);
            this.mc_shadow.txt_wave.text = this.ease.ToString();
            this.cmp_saturationUpDown.SetValue(this.colorChannelValues.saturation, false);
            this.cmp_brightnessUpDown.SetValue(this.colorChannelValues.brightness, false);
            this.cmp_contrastUpDown.SetValue(this.colorChannelValues.contrast, false);
            this.cmp_nineSliceWidthUpDown.SetValue(this.cmp_nineSlice.scaleRect.width, false);
            this.cmp_nineSliceHeightUpDown.SetValue(this.cmp_nineSlice.scaleRect.height, false);
            this.mc_colorPicker.Graphics.Clear();
        }
        #endregion Helper Methods
    }
}
