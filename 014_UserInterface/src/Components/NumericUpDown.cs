namespace UserInterface.Components
{
    /// <summary>
    /// A number with up and down buttons (the debug menus' value pickers).
    /// </summary>
    public class NumericUpDown : ControlBase
    {
    }
}
