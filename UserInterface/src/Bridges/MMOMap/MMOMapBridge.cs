namespace UserInterface.Bridges.MMOMap
{
    /// <summary>
    /// Bridge to the game's shared world map (the main menu holds one).
    /// </summary>
    public class MMOMapBridge : Bridge
    {
    }
}
