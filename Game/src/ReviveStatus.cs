namespace Game
{
    /// <summary>
    /// The sub-status of a reply (see TransactionResult); no caller names a member yet.
    /// </summary>
    public enum ReviveStatus
    {
    }
}
