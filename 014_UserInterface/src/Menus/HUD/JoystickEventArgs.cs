using System;

namespace UserInterface.Menus.HUD
{
    /// <summary>
    /// A change of a HUD joystick (HUDJoystickButton.JoystickChange); no handler reads a member yet.
    /// </summary>
    public class JoystickEventArgs : EventArgs
    {
    }
}
