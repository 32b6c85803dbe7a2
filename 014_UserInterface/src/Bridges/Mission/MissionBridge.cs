namespace UserInterface.Bridges.Mission
{
    /// <summary>
    /// Bridge to the mission being played (GameplayBridge.MissionBridge); the debug tabs and the
    /// adventure menu hold one.
    /// </summary>
    public class MissionBridge : Bridge
    {
    }
}
