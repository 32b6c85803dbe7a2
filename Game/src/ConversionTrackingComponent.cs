using Ixtarex.DeltaDNA;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Records the player's conversion steps (achievements of the game's progression) as analytics
    /// events, through the game's analytics.
    /// </summary>
    public class ConversionTrackingComponent : Component
    {
        /// <summary>
        /// Records that a rival (the champion of that name) became available to the player.
        /// </summary>
        public void SendRivalAvailableAchievement(string characterName)
        {
            if (DDNA.Instance != null)
                DDNA.Instance.RecordEvent(new GameEvent("rivalAvailableAchievement").AddParam("character", characterName));
        }
    }
}
