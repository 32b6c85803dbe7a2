namespace Game
{
    /// <summary>
    /// The kind of a loading hint (LoadingHintData.Type); no caller names a member yet.
    /// </summary>
    public enum LoadingHintType
    {
    }
}
