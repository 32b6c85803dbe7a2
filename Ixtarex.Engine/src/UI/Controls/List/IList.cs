namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// A list control of the engine (a list view, a scrollable list view), as the game's lists name
    /// them.
    /// </summary>
    public interface IList
    {
    }
}
