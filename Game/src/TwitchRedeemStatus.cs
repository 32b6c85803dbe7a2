namespace Game
{
    /// <summary>
    /// The sub-status of a reply (see TransactionResult); the redeem pop-up names Success, the redeem service's answers the others.
    /// </summary>
    public enum TwitchRedeemStatus
    {
        Success,
        InvalidCode,
        AlreadyUsed,
    }
}
