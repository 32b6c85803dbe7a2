/*
 * Debug menu for trying brightness, contrast and saturation on one bitmap. Six button handlers
 * each move one coefficient by 0.1 within 0 to 2 and then call RefreshDisplay. RefreshDisplay
 * writes the three values to their text fields and hands them to Colorize.SetColorMatrix as
 * offsets from 1. Init sets all three to 1 after the base setup.
 */
using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
    partial class ColorMatrixTest : MenuBase, IFastAccess
    {
        BitmapBase mc_target;

        /// <summary>
        /// Brightness coefficient, kept between 0 and 2 in steps of 0.1; 1 leaves the image as it
        /// is.
        /// </summary>
        float brightness;
        TextBase tf_brightness;

        float contrast;
        TextBase tf_contrast;

        float saturation;
        TextBase tf_saturation;

        /// <summary>
        /// Raises contrast by 0.1 but caps it at 2, so a tap at 2.0 leaves it at 2.0.
        /// </summary>
        void Btn_contrastUp_TouchEnd(Object sender, TouchEventArgs touchEvent)
        {
            this.contrast = System.Math.Min(2.0f, this.contrast + 0.1f);
            this.RefreshDisplay();
        }

        /// <summary>
        /// Lowers contrast by 0.1 with a floor of 0, so it never goes negative.
        /// </summary>
        void Btn_contrastDown_TouchEnd(Object sender, TouchEventArgs touchEvent)
        {
            this.contrast = System.Math.Max(0.0f, this.contrast - 0.1f);
            this.RefreshDisplay();
        }

        void Btn_saturationUp_TouchEnd(Object sender, TouchEventArgs touchEvent)
        {
            this.saturation = System.Math.Min(2.0f, this.saturation + 0.1f);
            this.RefreshDisplay();
        }

        void Btn_saturationDown_TouchEnd(Object sender, TouchEventArgs touchEvent)
        {
            this.saturation = System.Math.Max(0.0f, this.saturation - 0.1f);
            this.RefreshDisplay();
        }

        void Btn_brightnessUp_TouchEnd(Object sender, TouchEventArgs touchEvent)
        {
            this.brightness = System.Math.Min(2.0f, this.brightness + 0.1f);
            this.RefreshDisplay();
        }

        void Btn_brightnessDown_TouchEnd(Object sender, TouchEventArgs touchEvent)
        {
            this.brightness = System.Math.Max(0.0f, this.brightness - 0.1f);
            this.RefreshDisplay();
        }

        /// <summary>
        /// Shows the three coefficients and applies them to the target (1 is the image unchanged).
        /// </summary>
        void RefreshDisplay()
        {
            this.tf_brightness.Text = this.brightness.ToString("0.0");
            this.tf_contrast.Text = this.contrast.ToString("0.0");
            this.tf_saturation.Text = this.saturation.ToString("0.0");
            // Each coefficient is passed minus 1: the default 1.0 sends 0, brightness 1.3 sends
            // 0.3, and the floor 0 sends -1.
            UserInterface.Utilities.Colorize.SetColorMatrix(this.mc_target, this.brightness - 1.0f, this.contrast - 1.0f, this.saturation - 1.0f);
        }

        protected override void Init()
        {
            base.Init();
            // All three start at 1, the unchanged image, which makes the first offsets sent to
            // SetColorMatrix 0.
            this.brightness = 1.0f;
            this.contrast = 1.0f;
            this.saturation = 1.0f;
        }

        protected override void Destroy()
        {
            base.Destroy();

        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
        }

        protected override void OnFocusIn(Object sender, System.EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }
    }
}
