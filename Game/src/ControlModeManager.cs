/*
 * Keeps two control modes: an optional main mode and a current mode that can override it for a
 * while. SetControlMode clears the main mode first, raises ControlChangeEvent, then stores the new
 * mode either as the current one (temporary) or as the main one. Setting the current mode to
 * Default, or calling ResetControlMode or Remove, falls back to the main mode when one is set.
 * Every applied mode goes through the static ChangeControlMode, which the static debug commands
 * also call directly without touching either stored mode.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Game
{
    /// <summary>
    /// Keeps a main control mode and a current one that can be overridden for a while. Every mode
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
            Disabled,
            TacticalMode
        }

        /// <summary>
        /// Null when no main mode is set; ResetControlMode then falls back to Default.
        /// </summary>
        private ControlMode? _mainControlMode;
        private ControlModeManager.ControlMode _controlMode;
        private System.EventHandler<ControlChangeEventArgs> _controlChangeEvent;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Write-only. A value is applied through ChangeControlMode but leaves _controlMode as it
        /// was; null resets the current mode through ResetControlMode, which with no main mode
        /// means Default.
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
            get { return this._controlMode; }
            set
            {
                // The equality check ends the mutual calls with ResetControlMode: with no main
                // mode, setting Default calls ResetControlMode, which sets Default again and
                // returns here.
                if (this._controlMode == value)
                    return;
                switch (this._controlMode)
                {
                    case ControlModeManager.ControlMode.Gamepad:
                        break;
                    case ControlModeManager.ControlMode.Touch:
                        break;
                }
                this._controlMode = value;
                // Default stands for the main mode. Example: main Gamepad, current Touch, set
                // Default: Default is stored, ResetControlMode then sets Gamepad, which is stored
                // and applied through ChangeControlMode.
                if (this._controlMode == ControlModeManager.ControlMode.Default)
                    this.ResetControlMode();
                else
                    ControlModeManager.ChangeControlMode(this._controlMode);
            }
        }

        /// <summary>
        /// Handlers live in _controlChangeEvent, the field SetControlMode invokes and SetFastValue
        /// can replace.
        /// </summary>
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

        public void SetControlMode(ControlModeManager.ControlMode controlMode, bool temporary)
        {
            // Clearing the main mode first resets the current mode to Default, so listeners are
            // called with that reset already done.
            this.MainControlMode = new ControlMode?();
            // Listeners get the requested mode, with ChangeMainControlMode holding the temporary
            // argument as passed.
            if(this._controlChangeEvent != null)
                this._controlChangeEvent(this, new ControlChangeEventArgs(controlMode)
                {
                    ChangeMainControlMode = temporary,
                });
            // Example: main Gamepad, then SetControlMode(Touch, true): the main mode is cleared
            // and current goes Default, then Touch; a later Remove(Touch) returns to Default, not
            // Gamepad. A lasting mode instead becomes the main mode and is applied at once.
            if (temporary)
                this.CurrentControlMode = controlMode;
            else
                this.MainControlMode = new ControlMode?(controlMode);
        }

        /// <summary>
        /// Whether the tactical view is driven by touch (set as the main character's controls start it).
        /// </summary>
        public bool TouchControlMode { get; private set; }

        public void SetTouchControlMode(bool touchControl)
        {
            TouchControlMode = touchControl;
        }

        /// <summary>
        /// A mode that is left (tactical mode when it ends): while it is the current one, the
        /// main mode comes back.
        /// </summary>
        public void Remove(ControlModeManager.ControlMode controlMode)
        {
            // Only leaving the mode that is current does anything; removing any other mode is
            // ignored.
            if (this._controlMode == controlMode)
                this.ResetControlMode();
        }

        public void ResetControlMode()
        {
            this.CurrentControlMode = this._mainControlMode.HasValue ? this._mainControlMode.Value : ControlModeManager.ControlMode.Default;
        }

        /// <summary>
        /// Static, so it reads no instance state; callers pass the mode to apply.
        /// </summary>
        private static void ChangeControlMode(ControlModeManager.ControlMode controlMode)
        {
            switch (controlMode)
            {
                case ControlModeManager.ControlMode.Default:
                    break;
                case ControlModeManager.ControlMode.Touch:
                    break;
                case ControlModeManager.ControlMode.Gamepad:
                    break;
                case ControlModeManager.ControlMode.LookOnly:
                    break;
                case ControlModeManager.ControlMode.Disabled:
                    break;
            }
        }

        /// <summary>
        /// The debug commands apply a mode directly, leaving _controlMode, _mainControlMode and
        /// ControlChangeEvent untouched.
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
        /// Writes backing fields straight from the static token map, skipping the property setters,
        /// so no mode is applied and no event is raised. A (token, level) pair missing from the map
        /// is ignored.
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
