namespace Ixtarex.Util.MetaFileLite
{
    /// <summary>
    /// TrueType FONT platform.
    /// </summary>
    public enum TTFPlatformID
    {
        /// <summary>
        /// Implicit values 0 to 3 line up with OTFPlatformID, which adds Custom as 4.
        /// </summary>
        Unicode,
        Macintosh,
        Reserved2,
        Microsoft,
    }
}
