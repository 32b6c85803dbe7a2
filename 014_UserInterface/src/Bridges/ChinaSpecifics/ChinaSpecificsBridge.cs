namespace UserInterface.Bridges.ChinaSpecifics
{
    /// <summary>
    /// Bridge to the game's ChinaSpecificsComponent (the notice board and its images).
    /// </summary>
    public class ChinaSpecificsBridge : Bridge
    {
    }
}
