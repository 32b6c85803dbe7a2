namespace Game
{
    /// <summary>
    /// The error boxes the game asks the HUD to show (HudComponent.AskErrorPopup), each named as
    /// the id of its localized text.
    /// </summary>
    public enum BoxID
    {
        GROUP_PLAY_ROOM_NOT_FOUND,
    }
}
