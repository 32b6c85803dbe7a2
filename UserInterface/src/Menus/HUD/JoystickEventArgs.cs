using System;
using Ixtarex.Engine;

namespace UserInterface.Menus.HUD
{
    /// <summary>
    /// A change of a HUD joystick (HUDJoystickButton.JoystickChange): where its handle stands
    /// (a ratio of its drag radius) and whether it is held.
    /// </summary>
    public class JoystickEventArgs : EventArgs
    {
        public readonly Vector2 Ratio;
        public readonly bool IsPressed;

        public JoystickEventArgs(Vector2 ratio, bool isPressed)
        {
            Ratio = ratio;
            IsPressed = isPressed;
        }
    }
}
