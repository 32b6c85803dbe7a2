namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// How far the UI has loaded: a sprite can ask to be built only after a level is reached.
    /// </summary>
    public enum LoadingLevel
    {
        AfterRenderingLevel1,
    }
}
