namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// How a shape is filled: its colour.
    /// </summary>
    public class FillStyle
    {
        public uint color;
    }
}
