namespace Ixtarex.Engine
{
    /// <summary>
    /// An event that tells how a player's items changed (a purchase, a reward).
    /// </summary>
    public interface IDiffEvent
    {
    }
}
