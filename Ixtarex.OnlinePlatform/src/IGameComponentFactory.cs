namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Makes the game's components for the social services.
    /// </summary>
    public interface IGameComponentFactory
    {
    }
}
