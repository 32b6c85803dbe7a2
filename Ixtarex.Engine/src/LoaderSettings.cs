namespace Ixtarex.Engine
{
    /// <summary>
    /// How GameObject.Load reads a file: a copy of Default, changed where needed.
    /// </summary>
    public struct LoaderSettings
    {
        /// <summary>
        /// A file that is not found is an error (FileNotFoundException); otherwise nothing is loaded.
        /// </summary>
        public bool ErrorOnPathNotFound;

        public static LoaderSettings Default
        {
            get { return new LoaderSettings { ErrorOnPathNotFound = true }; }
        }
    }
}
