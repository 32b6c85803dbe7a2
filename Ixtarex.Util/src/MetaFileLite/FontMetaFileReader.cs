/*
 * Declares a class with no members in the MetaFileLite namespace.
 */
namespace Ixtarex.Util.MetaFileLite {
    public class FontMetaFileReader {
    }
}
