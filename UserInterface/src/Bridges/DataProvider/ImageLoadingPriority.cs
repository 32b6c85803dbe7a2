namespace UserInterface.Bridges.DataProvider
{
    /// <summary>
    /// How soon a fetched image is wanted, the lowest first.
    /// </summary>
    public enum ImageLoadingPriority
    {
        Low,
        Normal,
        High
    }
}
