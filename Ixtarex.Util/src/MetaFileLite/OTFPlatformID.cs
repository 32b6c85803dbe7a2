/*
 * Platform identifiers numbered by declaration order, from Unicode as 0 to Custom as 4.
 */
namespace Ixtarex.Util.MetaFileLite
{
    public enum OTFPlatformID
    {
        Unicode,
        Macintosh,
        Reserved2,
        Microsoft,
        Custom
    }
}
