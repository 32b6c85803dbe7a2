namespace Ixtarex.Engine
{
    /// <summary>
    /// Marks a component whose state the synchronization carries between the peers of a game
    /// (the user components, the game's synchronized components).
    /// </summary>
    public interface ISynchronizable
    {
    }
}
