namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// Who hosts the game of a launched room.
    /// </summary>
    public enum GameServerType
    {
        None,
        /// <summary>One of the room's users hosts the game.</summary>
        ClientHosted,
        SharedHosted,
        IxtarexHosted
    }
}
