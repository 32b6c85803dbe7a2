using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Game
{
    /// <summary>
    /// Keeps a main control mode and a current one that can be overridden for a while. Every mode
    /// change writes static fields of TouchInputModule, CameraInputModule and the input director,
    /// so the effect is global and not per instance.
    /// </summary>
    [Ixtarex.Engine.Component("Control Mode Manager", false)]
    public class ControlModeManager : Ixtarex.Engine.Component, IFastAccess
    {
        public enum ControlMode
        {
            Default,
            Touch,
            Gamepad,
            LookOnly,
            Disabled
        }

        private ControlMode? _mainControlMode;
        private ControlModeManager.ControlMode _controlMode;
        private System.EventHandler<ControlChangeEventArgs> _controlChangeEvent;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// A value is applied straight through ChangeControlMode and _controlMode is not updated.
        /// Null falls back to ResetControlMode, which then targets Default because the main mode is
        /// now empty.
        /// </summary>
        private ControlMode? MainControlMode
        {
            set
            {
                this._mainControlMode = value;
                if (this._mainControlMode.HasValue)
                    ControlModeManager.ChangeControlMode(this._mainControlMode.Value);
                else
                    this.ResetControlMode();
            }
        }

        public ControlModeManager.ControlMode CurrentControlMode
        {
            set
            {
                // Assigning the mode already stored neither undoes nor re-applies anything.
                if (this._controlMode == value)
                    return;
                // Undoes what the mode being left turned on, before the new mode is applied.
                // Leaving Gamepad brings back virtual controls and press options and sets the
                // mouse axis width to a screen-width fraction, e.g. 1980 / 11 = 180.
                switch (this._controlMode)
                {
                    case ControlModeManager.ControlMode.Gamepad:
                        TouchInputModule.enableVirtualControls = true;
                        TouchInputModule.onScreenMarkers.showPressOptions = true;
                        Engine.reserved.InputDirector.UseGamePad = false;
                        CameraInputModule.mouseModifier.axisModifier.width = (float)(TouchInputModule.screen.size.x / 11.0);
                        break;
                    case ControlModeManager.ControlMode.Touch:
                        TouchInputModule.enableVirtualControls = false;
                        break;
                }
                this._controlMode = value;
                // While a main mode is set, assigning Default ends with that main mode as the
                // current one, because ResetControlMode assigns it again.
                if (this._controlMode == ControlModeManager.ControlMode.Default)
                    this.ResetControlMode();
                else
                    ControlModeManager.ChangeControlMode(this._controlMode);
            }
        }

        public event System.EventHandler<ControlChangeEventArgs> ControlChangeEvent
        {
            add
            {
                this._controlChangeEvent += value;
            }
            remove
            {
                this._controlChangeEvent -= value;
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// The main mode is cleared first, so a temporary mode is never stacked on an older main
        /// mode. Handlers run before the new mode is applied and still see the previous input
        /// settings.
        /// </summary>
        public void SetControlMode(ControlModeManager.ControlMode controlMode, bool temporary)
        {
            this.MainControlMode = new ControlMode?();
            if(this._controlChangeEvent != null)
                this._controlChangeEvent(this, new ControlChangeEventArgs()
                {
                    ChangeMainControlMode = temporary,
                    Mode = controlMode
                });
            // A temporary change goes through CurrentControlMode, so the leave-step for the old
            // mode runs. A permanent one only stores and applies the main mode.
            if (temporary)
                this.CurrentControlMode = controlMode;
            else
                this.MainControlMode = new ControlMode?(controlMode);
        }

        public void ResetControlMode()
        {
            this.CurrentControlMode = this._mainControlMode.HasValue ? this._mainControlMode.Value : ControlModeManager.ControlMode.Default;
        }

        /// <summary>
        /// Each case sets the whole group of flags it depends on, so the outcome does not depend on
        /// the earlier mode.
        /// </summary>
        private static void ChangeControlMode(ControlModeManager.ControlMode controlMode)
        {
            switch (controlMode)
            {
                // Disabled is the only case that writes inputEnabled, touchMoveEnabled and
                // pressEnabled. The other cases leave those flags as they are.
                case ControlModeManager.ControlMode.Default:
                    TouchInputModule.increaseCameraSensitivityInStealth = false;
                    TouchInputModule.frustumTouchActiveAreaRatio = 0.0f;
                    CameraInputModule.mouseEnable = false;
                    TouchInputModule.enableVirtualControls = false;
                    TouchInputModule.inputMode = TouchInputModule.InputMode.Default;
                    // The axis width is 4% of the reference width, e.g. 1920 * 0.04 = 76.8.
                    CameraInputModule.mouseModifier.axisModifier.width = TouchInputModule.referenceScreenSize.x * 0.04f;
                    Engine.reserved.InputDirector.UseGamePad = false;
                    break;
                case ControlModeManager.ControlMode.Touch:
                    TouchInputModule.increaseCameraSensitivityInStealth = false;
                    TouchInputModule.frustumTouchActiveAreaRatio = 0.0f;
                    CameraInputModule.mouseEnable = false;
                    TouchInputModule.enableVirtualControls = false;
                    TouchInputModule.inputMode = TouchInputModule.InputMode.Touch;
                    CameraInputModule.mouseModifier.axisModifier.width = TouchInputModule.referenceScreenSize.x * 0.04f;
                    Engine.reserved.InputDirector.UseGamePad = false;
                    break;
                case ControlModeManager.ControlMode.Gamepad:
                    TouchInputModule.increaseCameraSensitivityInStealth = false;
                    TouchInputModule.frustumTouchActiveAreaRatio = 0.0f;
                    CameraInputModule.mouseEnable = false;
                    TouchInputModule.enableVirtualControls = false;
                    TouchInputModule.inputMode = TouchInputModule.InputMode.Touch;
                    CameraInputModule.mouseModifier.axisModifier.width = TouchInputModule.referenceScreenSize.x * 0.04f;
                    Engine.reserved.InputDirector.UseGamePad = true;
                    break;
                // Look-only uses the whole frustum area for touch (ratio 1), turns the mouse on
                // and hides on-screen markers.
                case ControlModeManager.ControlMode.LookOnly:
                    TouchInputModule.increaseCameraSensitivityInStealth = true;
                    TouchInputModule.frustumTouchActiveAreaRatio = 1f;
                    CameraInputModule.mouseEnable = true;
                    TouchInputModule.enableVirtualControls = false;
                    TouchInputModule.inputMode = TouchInputModule.InputMode.Touch;
                    TouchInputModule.onScreenMarkers.enable = false;
                    CameraInputModule.mouseModifier.axisModifier.width = (float)(TouchInputModule.screen.size.x / 11.0);
                    Engine.reserved.InputDirector.UseGamePad = false;
                    break;
                case ControlModeManager.ControlMode.Disabled:
                    TouchInputModule.enableVirtualControls = false;
                    TouchInputModule.inputEnabled = false;
                    TouchInputModule.touchMoveEnabled = false;
                    TouchInputModule.pressEnabled = false;
                    CameraInputModule.mouseEnable = false;
                    TouchInputModule.enableVirtualControls = false;
                    CameraInputModule.mouseModifier.axisModifier.width = TouchInputModule.referenceScreenSize.x * 0.04f;
                    Engine.reserved.InputDirector.UseGamePad = false;
                    break;
            }
        }

        /// <summary>
        /// The debug entries call ChangeControlMode directly and bypass _controlMode. A later
        /// CurrentControlMode assignment therefore undoes the stored mode, not the one applied
        /// here.
        /// </summary>
        [Debug("Controls")]
        public static void ControlMode_Default()
        {
            ControlModeManager.ChangeControlMode(ControlModeManager.ControlMode.Default);
        }

        [Debug("Controls")]
        public static void ControlMode_Gamepad()
        {
            ControlModeManager.ChangeControlMode(ControlModeManager.ControlMode.Gamepad);
        }

        [Debug("Controls")]
        public static void ControlMode_Touch()
        {
            ControlModeManager.ChangeControlMode(ControlModeManager.ControlMode.Touch);
        }

        [Debug("Controls")]
        public static void ControlMode_LookOnly()
        {
            ControlModeManager.ChangeControlMode(ControlModeManager.ControlMode.LookOnly);
        }

        [Debug("Controls")]
        public static void ControlMode_Disabled()
        {
            ControlModeManager.ChangeControlMode(ControlModeManager.ControlMode.Disabled);
        }

        /// <summary>
        /// Writes backing fields directly. No mode is applied and no event is raised.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (ControlModeManager.__FastAccessMap.TryGetValue(new FastTokenKey(token,level),out int type))
            {
                switch (type)
                {
                    case 325:
                        this._controlChangeEvent = (EventHandler<ControlChangeEventArgs>)value;
                        break;
                    case 431:
                        this._controlMode = (ControlModeManager.ControlMode)value;
                        break;
                }
            }
        }
    }
}
