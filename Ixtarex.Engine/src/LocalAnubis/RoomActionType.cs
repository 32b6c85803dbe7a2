namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// What a room was asked for, which decides what its launch tells its users.
    /// </summary>
    public enum RoomActionType
    {
        None,
        CreateRoom,
        Automatch,
        TeamCreate,
        TeamJoin
    }
}
