/*
 * Navigation panel button whose lock flag drives both the hold and tap disable flags, and whose
 * notification label setter restarts a color tint each time it is assigned.
 */
using System;

namespace UserInterface.Controls.FreemiumBar.Controls
{
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Components;
    using UserInterface.Utilities;
    using UserInterface.Bridges;
    using Ixtarex.Aspects;

    public partial class NavigationPanelButton : ButtonBase, IFastAccess
    {
        /// <summary>
        /// Write-only; locking sets IsHoldDisabled and IsTapDisabled together, and unlocking clears
        /// both.
        /// </summary>
        public bool IsLocked
        {
            set
            {
                
                IsHoldDisabled = value;
                IsTapDisabled = value;
            }
        }

        public string NotificationLabel
        {
            set
            {
               
                ColorTransformTint.Start();
            }
        }

        public NavigationPanelButton(string icon)
        {
            // Starts unlocked, so hold and tap are both enabled on a new button.
            IsLocked = false;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0: IsLocked = (global::System.Boolean)value; break;
                case 1: NotificationLabel = (String)value; break;
            }
        }
    }
}
