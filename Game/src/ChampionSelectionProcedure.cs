namespace UserInterface.Bridges
{
    /// <summary>
    /// The champion selection's procedure, to which the multiplayer requests go.
    /// </summary>
    public static class ChampionSelectionProcedure
    {
        /// <summary>
        /// Who asks a request: a multiplayer invitation, a wait the player may cancel.
        /// </summary>
        public enum RequestMethodCallerType
        {
            UNITY_MP_INVITE,
            UNITY_REQUEST_CANCEL,
        }

        /// <summary>
        /// The event name the procedure's requests are retained and posted under.
        /// </summary>
        public const string eventName = "ChampionSelectionProcedure";

        /// <summary>
        /// The state the champion selection's confirm button shows, as last set.
        /// </summary>
        public static ChampionSelectionState ConfirmButtonState { get; private set; }

        /// <summary>
        /// The confirm button shows that state: the player ready, not ready, or its ready change waiting
        /// for the server.
        /// </summary>
        public static void SetConfirmButtonState(ChampionSelectionState state)
        {
            ConfirmButtonState = state;
        }
    }

    /// <summary>
    /// The states of the champion selection's confirm button.
    /// </summary>
    public enum ChampionSelectionState
    {
        UNREADY,
        WAIT_READY,
        READY,
    }
}
