namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// The kinds of list layout, as a list's setting names them: items one below the other
    /// (Vertical, TopAlignedList), one after the other from the left (Horizontal, LeftAlignedList)
    /// or from the centre (HorizontalCentered, HorizontalCenteredList), or in rows and columns
    /// (Grid, which no strategy of the engine lays).
    /// </summary>
    public enum ListStrategies
    {
        Vertical,
        Horizontal,
        HorizontalCentered,
        Grid,
    }
}
