namespace Ixtarex.Engine
{
    /// <summary>
    /// The result of a transaction of the game (a purchase, a level to load, a mission started).
    /// </summary>
    public class TransactionResult
    {
    }
}
