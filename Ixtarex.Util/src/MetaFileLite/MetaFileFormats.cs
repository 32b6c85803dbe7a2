/*
 * Font container kinds; Unspecified is value zero, the default for unset fields.
 */
namespace Ixtarex.Util.MetaFileLite
{
    public enum MetaFileFormats
    {
        Unspecified,
        TTF,
        OTF,
    }
}
