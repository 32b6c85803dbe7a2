namespace Ixtarex.Engine
{
    /// <summary>
    /// Which friends a social network lists: all of them, or those who play the game.
    /// </summary>
    public enum FriendType
    {
        All,
        Playing,
    }
}
