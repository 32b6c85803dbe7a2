namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// The debug drawings a stage shows (Stage.DebugDisplayMask): the bounds of its lists.
    /// </summary>
    [System.Flags]
    public enum DebugDisplayMask
    {
        None = 0,
        ListBounds = 1,
    }
}
