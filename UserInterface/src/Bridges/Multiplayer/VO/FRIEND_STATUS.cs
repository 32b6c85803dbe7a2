namespace UserInterface.Bridges.Multiplayer.VO
{
    /// <summary>
    /// The status of an invited friend's room, as an invitation reports it ("roomStatus", any case).
    /// </summary>
    public enum FRIEND_STATUS
    {
        ready,
        InMoba,
        offline,
        busy,
        blocked,
        withDraw,
        alreadyJoined,
        roomFull,
        expired
    }
}
