namespace Game
{
    /// <summary>
    /// Where a tutorial decision is taken: LOCAL is this device.
    /// </summary>
    public enum Authority
    {
        LOCAL
    }
}
