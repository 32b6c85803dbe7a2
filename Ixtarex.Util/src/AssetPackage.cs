using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// The asset package the program's data was built in, by its version (major.minor), for the
    /// code that keeps the behaviour older packages were made for.
    /// </summary>
    public static class AssetPackage
    {
        /// <summary>
        /// The version of the loaded package; null while none is loaded.
        /// </summary>
        public static Version Version { get; set; }

        /// <summary>
        /// True when a package is loaded and its version is below major.minor.
        /// </summary>
        public static bool VersionOlderThan(int major, int minor)
        {
            return Version != null && Version < new Version(major, minor);
        }
    }
}
