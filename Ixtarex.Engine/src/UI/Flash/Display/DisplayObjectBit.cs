namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// State bits of a display object (DisplayObject.FlagBits).
    /// </summary>
    [System.Flags]
    public enum DisplayObjectBit
    {
        None = 0,
        /// <summary>
        /// A tween is changing the object's alpha.
        /// </summary>
        TWEEN_INPROGRESS = 1
    }
}
