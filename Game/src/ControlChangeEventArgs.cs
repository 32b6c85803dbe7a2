using System;

namespace Game
{
    public class ControlChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly, so the mode is fixed at construction and handlers cannot change it.
        /// </summary>
        public readonly ControlModeManager.ControlMode ControlMode;

        /// <summary>
        /// True when the change is a temporary override of the current mode rather than a new
        /// main mode.
        /// </summary>
        public bool ChangeMainControlMode { get; set; }

        public ControlChangeEventArgs (ControlModeManager.ControlMode controlMode)
        {
            this.ControlMode = controlMode;
        }
    }
}
