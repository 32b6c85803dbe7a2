namespace Ixtarex.Engine
{
    /// <summary>
    /// A resource of the data folders, read whole as text.
    /// </summary>
    public static class FarResource
    {
        /// <summary>
        /// The text of the named resource; null when there is none.
        /// </summary>
        public static string Read(string name)
        {
            using (var stream = new AssetStream(name))
            {
                if (!stream.IsOpen)
                    return null;
                using (var reader = new System.IO.StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }
    }
}
