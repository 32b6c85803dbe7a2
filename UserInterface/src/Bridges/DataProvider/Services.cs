namespace UserInterface.Bridges.DataProvider
{
    /// <summary>
    /// The services the UI's views share.
    /// </summary>
    public static class Services
    {
        /// <summary>
        /// Loads the images the views show.
        /// </summary>
        public static ImageFetcher ImageFetcher { get; } = new ImageFetcher();
    }
}
