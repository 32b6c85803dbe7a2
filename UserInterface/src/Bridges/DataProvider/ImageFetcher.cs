namespace UserInterface.Bridges.DataProvider
{
    /// <summary>
    /// Hands out one request an image; awaiting the request loads it.
    /// </summary>
    public class ImageFetcher
    {
        public ImageFetchRequest FetchImage(string path)
        {
            return new ImageFetchRequest(path);
        }
    }
}
