namespace Game
{
    /// <summary>
    /// The local player's match HUD as the game sees it: the UI sets its state, the game reads it.
    /// </summary>
    public class MultiplayerPlayerHud
    {
        /// <summary>
        /// The local player's HUD.
        /// </summary>
        public static MultiplayerPlayerHud MyPlayerHud { get; } = new MultiplayerPlayerHud();

        /// <summary>
        /// Whether all the HUD's buttons are enabled (set by the HUD).
        /// </summary>
        public bool AllButtonsEnabled { get; set; }
    }
}
