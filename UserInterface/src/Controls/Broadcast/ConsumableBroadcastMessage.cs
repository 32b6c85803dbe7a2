namespace UserInterface.Controls.Broadcast
{
    /// <summary>
    /// What a mission's result tells the other players: the kinds of missions it tells of.
    /// </summary>
    public static class ConsumableBroadcastMessage
    {
        public enum MissionType
        {
            PVP,
            RIVAL
        }
    }
}
