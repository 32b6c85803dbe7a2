namespace Game
{
    using System;
    using Ixtarex.Engine;
    using Ixtarex.Sequences;

    // FightStartEventArgs - Information that is passed to any FightStartEvent event-handler
    class FightStartEventArgs : EventArgs
    {
        /// <summary>
        /// Stores whatever room id the raiser passes, null included.
        /// </summary>
        public FightStartEventArgs(string roomId)
        {
            RoomId = roomId;
        }
        public string RoomId;
    };

    // FightOverEventArgs - Information that is passed to any FightOverEvent event-handler
    class FightOverEventArgs : EventArgs
    {
        //-------------------------------------------------------------------------
        public FactionComponent WinningFaction { get { return m_WinningFaction; } set { m_WinningFaction = value; } }
        public ObjectiveComponent ObjectiveCompleted { get { return m_ObjectiveCompleted; } set { m_ObjectiveCompleted = value; } }
        /// <summary>
        /// Stays false unless set; the delayed fight-over path sets only the winner and the
        /// objective.
        /// </summary>
        public bool FightAbandoned { get { return m_FightAbandoned; } set { m_FightAbandoned = value; } }

        public FightOverEventArgs()
        {
        }

        public enum Result
        {
            NONE,
            VICTORY,
            LOSS,
        }

        /// <summary>
        /// VICTORY when the player's faction won, LOSS when another faction did, NONE without a
        /// winner.
        /// </summary>
        public Result FightResult
        {
            get { return m_WinningFaction == null ? Result.NONE : (m_WinningFaction.IsPlayerFaction ? Result.VICTORY : Result.LOSS); }
        }

        /// <summary>
        /// A fight over told by the level's encounters: the waves finished so far and their result.
        /// </summary>
        public FightOverEventArgs(int currentWave, EncounterManager.FightResult result)
        {
            CurrentWave = currentWave;
            EncounterResult = result;
        }

        public int CurrentWave { get; private set; }
        public EncounterManager.FightResult EncounterResult { get; private set; }

        //-------------------------------------------------------------------------
        FactionComponent m_WinningFaction = null;
        ObjectiveComponent m_ObjectiveCompleted = null;
        bool m_FightAbandoned = false;
    };
} // Game
