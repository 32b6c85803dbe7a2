namespace Ixtarex.Engine
{
    /// <summary>
    /// A component that can show the loading screen while a world loads its level (World.LoadingMenu).
    /// </summary>
    public interface ILoadingScreenProvider
    {
    }
}
