/*
 * Declares an empty public utility class with no members.
 */
namespace Ixtarex.Util
{
    public class Traversal
    {
    }
}
