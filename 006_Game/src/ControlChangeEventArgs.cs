using System;

namespace Game
{
    public class ControlChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly, so the mode is fixed at construction and handlers cannot change it.
        /// </summary>
        public readonly ControlModeManager.ControlMode ControlMode;

        public ControlChangeEventArgs (ControlModeManager.ControlMode controlMode)
        {
            this.ControlMode = controlMode;
        }
    }
}
