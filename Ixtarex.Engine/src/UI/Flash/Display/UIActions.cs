namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// How the UI treats a sprite (Sprite._uiType).
    /// </summary>
    public enum UIActions
    {
        Ignore,
    }
}
