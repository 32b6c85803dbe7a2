namespace UserInterface.Menus.HUD
{
    /// <summary>
    /// Handles a change of a HUD joystick.
    /// </summary>
    public delegate void JoystickEventHandler(object sender, JoystickEventArgs e);
}
