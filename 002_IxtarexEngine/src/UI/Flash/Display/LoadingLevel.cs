namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// Loading stages a sprite's content can be deferred to.
    /// </summary>
    public enum LoadingLevel
    {
        Immediate,
        AfterRenderingLevel1
    }
}
